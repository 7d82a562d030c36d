/*
 * Coordinates the level-select scene: StartLevelSceneCoroutine stores the scene settings and waits
 * for the UI manager's setup, OnSceneReady builds the map and then shows the UI, and a play
 * request loads the level definition if needed before switching to the gameplay scene.
 * m_levelSceneUI is looked up in Start, so the coroutines that use it must run after Start.
 */
using System;
using UnityEngine;
using System.Collections;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.LevelSceneNS.Map;

namespace SolneDex.Bubble.LevelSceneNS
{
    public class LevelGame : MonoBehaviour
    {
        public delegate void OnScroll(Bounds visibleBounds);

        [SerializeField] private Canvas m_mainCanvas;

        public OnScroll onscroll;


        public LevelSceneSettings m_sceneSetting { get; private set; }

        public LevelSceneUIManager m_levelSceneUI { get; private set; }

        /// <summary>
        /// Property view of the onscroll field; both read and write the same delegate.
        /// </summary>
        public OnScroll scroll
        {
            get => onscroll;
            set => onscroll = value;
        }

        private void Start()
        {
            m_levelSceneUI = this.FindObjectOfTypeInCache<LevelSceneUIManager>();
        }

        private void OnDestroy()
        {
        }

        // Coroutine
        private IEnumerator StartLoadFacebookLevel()
        {
            yield break;
        }

        public IEnumerator StartLevelSceneCoroutine(LevelSceneSettings sceneSettings)
        {
            m_sceneSetting = sceneSettings;

            yield return m_levelSceneUI.SetupCoroutine();

            StartCoroutine(StartLoadFacebookLevel());
            transform.localPosition = Vector3.zero;
        }

        public IEnumerator FinishLevelSceneCoroutine()
        {
            m_levelSceneUI.OnLevelSceneQuit();
            yield break;
        }

        //-----------------------------------------------------------------------
        #region On Player Action

        public void OnPlayerWantPlayLevelWithSettings(GamPlaySettings settings)
        {
            StartCoroutine(OnPlayerWantPlayLevelWithSettingsCoroutine(settings));
        }

        private IEnumerator OnPlayerWantPlayLevelWithSettingsCoroutine(GamPlaySettings settings)
        {
            // Waits the same 0.25 seconds passed to ShowLoading before any loading work.
            Singleton<LoadingUIManager>.Instance.ShowLoading(0.25f, false);
            yield return new WaitForSeconds(0.25f);
            //new level, no need to download
            if (settings.m_levelDefinition == null)
                settings.m_levelDefinition = Singleton<LevelManager>.Instance.LoadLevel(settings.m_levelName);

            // The UI is closed only once the level definition is in settings, just before the
            // gameplay scene is loaded with them.
            m_levelSceneUI.CloseUI();

            this.FindObjectOfTypeInCache<SceneManager>().LoadScene(SceneInfo.Type.GamePlay, settings, 0);
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Normal Events         

        public void OnSceneReady()
        {
            StartCoroutine(SetupCoroutine());
        }

        private IEnumerator SetupCoroutine()
        {
            this.FindObjectOfTypeInCache<MapEpisodeManager>().SetupLevel();
            // A frame passes between map setup, enabling map triggers and showing the UI, so
            // triggers are enabled only after SetupLevel has run.
            yield return null;
            this.FindObjectOfTypeInCache<MapTriggerManager>().m_enableTrigger = true;
            yield return null;

            yield return StartCoroutine(m_levelSceneUI.ShowUICoroutine());
        }

        #endregion
    }
}
