/*
 * Tracks two scenes: the one showing and the one whose load was last announced by
 * OnSceneLoadedEvent. LoadScene raises the transition flag. Its coroutine then waits out any delay
 * and shows loading for 0.25 seconds. Next it runs the old scene's unload steps, unloads it,
 * clears both fields and loads the new scene additively. It polls until the event fills
 * m_loadedScene, and setup finishes before the flag drops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Changes scenes behind the loading screen: unloads the current scene, loads the new one
    /// beside the kernel, then runs its setup and ready steps. A call during a change is ignored.
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        private BaseScene m_currentScene;
        private BaseScene m_loadedScene;
        private bool m_isInSceneTransition;

        public SceneSettings m_sceneSettings { get; private set; }

        public bool IsInSceneTransition
        {
            get { return m_isInSceneTransition; }
        }

        void Awake()
        {
            CurrentEventManager.Subscribe<OnSceneLoadedEvent>(OnSceneLoaded);
        }

        void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnSceneLoadedEvent>(OnSceneLoaded);
        }

        /// <summary>
        /// A scene started directly, not by LoadScene, is set up with no settings.
        /// </summary>
        void OnSceneLoaded(OnSceneLoadedEvent e)
        {
            m_loadedScene = e.scene;
            // During LoadScene only the field is set, because the coroutine waiting below takes
            // the scene and sets it up itself.
            if (!m_isInSceneTransition)
            {
                m_currentScene = e.scene;
                StartCoroutine(SetupScene(e.scene, null));
            }
        }

        public void LoadScene(SceneInfo.Type type, SceneSettings settings, float delay = 0)
        {
            if (m_isInSceneTransition)
            {
                return;
            }
            m_isInSceneTransition = true;
            StartCoroutine(LoadSceneCoroutine(type, settings, delay));
        }

        IEnumerator LoadSceneCoroutine(SceneInfo.Type type, SceneSettings settings, float delay)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            Singleton<LoadingUIManager>.Instance.ShowLoading(0.25f, false);
            yield return new WaitForSeconds(0.25f);

            if (m_currentScene != null)
            {
                yield return m_currentScene.UnLoadSceneAsync();
                m_currentScene.OnFinishUnLoadScene();
                yield return UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(Definition.GetSceneName(m_currentScene.SceneType));
            }

            // Clearing m_loadedScene before loading means the wait below ends only on the new
            // scene's event.
            m_currentScene = null;
            m_loadedScene = null;
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Definition.GetSceneName(type), LoadSceneMode.Additive);
            // Polls one frame at a time, since the event can arrive after the load operation
            // completes.
            while (m_loadedScene == null)
            {
                yield return null;
            }

            m_currentScene = m_loadedScene;
            yield return SetupScene(m_currentScene, settings);
            m_isInSceneTransition = false;
        }

        IEnumerator SetupScene(BaseScene scene, SceneSettings settings)
        {
            // Stored before the scene's steps run, so they can read it here; it is null for a
            // scene not loaded through LoadScene.
            m_sceneSettings = settings;
            yield return scene.SetupSceneAsync(settings);
            scene.OnFinishSetupScene(settings);
            scene.OnSceneReady();
        }
    }
}
