/*
 * Scene controller for the level scene that delegates its work to levelGame. Setup shows or hides
 * the ad banner according to the player's no-ad mode and then waits on the level game's start
 * coroutine. Unloading and the ready signal are forwarded to levelGame as well.
 */
using UnityEngine;
using System.Collections;
using SolneDex;
using System.Collections.Generic;
using SolneDex.Advertisement;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble;

namespace SolneDex.Bubble
{
    public class LevelScene : BaseScene
    {
        /// <summary>
        /// Assigned in Awake; the most recently woken LevelScene replaces any earlier one.
        /// </summary>
        public static LevelScene Instance;
        LevelSceneSettings m_sceneSetting;

        public LevelSceneNS.LevelGame levelGame;

        public override SceneInfo.Type SceneType
        {
            get
            {
                return SceneInfo.Type.Level;
            }
        }

        void Awake()
        {
            Instance = this;
        }

        public override void OnKernelLoaded()
        {
            base.OnKernelLoaded();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

        }

        public override IEnumerator SetupSceneAsync(SceneSettings settings)
        {
            // Uses an as-cast, so settings of any other type leave m_sceneSetting null, and that
            // null is passed to the level game.
            m_sceneSetting = settings as LevelSceneSettings;


            bool noAd = Player.Instance.IsNoAdMode();
            if (noAd)
            {
                AdvertisementManager.Instance.HideBanner();
            }
            else
            {
                AdvertisementManager.Instance.ShowBanner();
            }
            yield return levelGame.StartLevelSceneCoroutine(m_sceneSetting);

        }

        public override IEnumerator UnLoadSceneAsync()
        {
            // Returns the level game's enumerator directly, so the caller runs that coroutine in
            // place of a wrapper.
            return levelGame.FinishLevelSceneCoroutine();
        }

        void OnApplicationFocus(bool focusStatus)
        {
        }

        /// <summary>
        /// Does not call base, so the base removal of the loading UI is not done here.
        /// </summary>
        internal override void OnSceneReady()
        {
            levelGame.OnSceneReady();
        }
    }

}
