/*
 * Provides the common base for scene controllers: event access, kernel bootstrap and setup/unload
 * hooks. On Start, if the kernel is missing, it loads the kernel scene additively. It then waits
 * until GameApp reports the kernel as loaded. After that it calls OnKernelLoaded and publishes
 * OnSceneLoadedEvent with this scene. Subclasses override the async setup and unload coroutines
 * and the ready hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Data;

namespace SolneDex.Bubble
{
    public abstract class BaseScene : MonoBehaviour
    {
        /// <summary>
        /// Resolved on every access, so it follows whatever instance CurrentEventManager currently
        /// holds.
        /// </summary>
        internal EventDispatcher KernelEventDispatcher
        {
            get
            {
                return CurrentEventManager.GetInstance();
            }
        }

        internal EventDispatcher.EventCallback<TEvent> OnEvent<TEvent>()
        {
            return KernelEventDispatcher.OnEvent<TEvent>();
        }

        public void Publish<TEvent>(TEvent eventMessage, bool post = false)
        {
            KernelEventDispatcher.Publish(eventMessage, post);
        }

        /// <summary>
        /// Convenience overload that publishes a default-constructed event with post left false.
        /// </summary>
        public void Publish<TEvent>() where TEvent : new()
        {
            Publish(new TEvent());
        }

        public abstract SceneInfo.Type SceneType { get; }
        protected virtual IEnumerator Start()
        {
            //waiting kernel loaded
            if (GameApp.Instance == null)
            {
                yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Definition.KernelSceneName, LoadSceneMode.Additive);
            }

            // Polls once per frame. This covers the case where another scene already began loading
            // the kernel and GameApp exists but is not finished.
            while (GameApp.Instance == null || GameApp.Instance.m_isKernelLoaded == false)
            {
                yield return null;
            }
            // Runs before OnSceneLoadedEvent is published, so subclass subscriptions made here are
            // in place before that event.
            OnKernelLoaded();


            KernelEventDispatcher.Publish(new OnSceneLoadedEvent { scene = this });
        }
        protected virtual void OnDestroy()
        {
        }

        public virtual void OnKernelLoaded()
        {
            UnityEngine.Debug.Log("scene wait OnKernelLoaded");
        }

        public virtual void OnFinishSetupScene(SceneSettings settings) //for scene that need special settings, override this function
        {

        }

        public virtual IEnumerator SetupSceneAsync(SceneSettings settings)//run every time when load scene
        {
            yield break;
        }

        public virtual void OnFinishUnLoadScene()
        {

        }

        public virtual IEnumerator UnLoadSceneAsync()
        {
            yield break;
        }

        /// <summary>
        /// Default ready behaviour removes the loading UI, passing 0.5. Subclasses that override
        /// without calling base skip this.
        /// </summary>
        internal virtual void OnSceneReady()
        {

            LoadingUIManager uim = Singleton<LoadingUIManager>.Instance;

            uim.RemoveLoadingUI(0.5f);
        }
    }

    /// <summary>
    /// Plain data passed to scene setup: the level number, its definition and status, and boosters
    /// picked before play.
    /// </summary>
    public class GamPlaySettings : SceneSettings
    {
        public int m_levelName;
        public LevelItemFullDefinition m_levelDefinition;
        public LevelItemStatus m_levelStatus;
        public List<SaleItemInfo.Item> m_preGameBooster = new List<SaleItemInfo.Item>();
    }
}
