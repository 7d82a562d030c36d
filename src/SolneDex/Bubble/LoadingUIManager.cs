/*
 * Shows a loading panel, faded in or at once, and hides it, now or after a delay. At most one fade
 * or delayed hide is tracked in m_coroutine, and each public call first stops it. This way, an old
 * delayed hide cannot close a panel shown again, and a fade cannot reopen one just removed.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// The loading screen shown over scene changes. Its panel needs a CanvasGroup for the fade.
    /// </summary>
    public class LoadingUIManager : Singleton<LoadingUIManager>
    {
        [SerializeField]
        private GameObject _loadingPanel;

        private Coroutine m_coroutine;

        /// <summary>
        /// Fades the panel in over fadeInTime from where it stands, or shows it at once.
        /// </summary>
        public void ShowLoading(float fadeInTime = 0, bool instant = false)
        {
            StopRunning();
            var canvasGroup = _loadingPanel.GetComponent<CanvasGroup>();
            // Only a hidden panel starts from alpha 0; a panel already up fades on from its
            // current alpha.
            if (!_loadingPanel.activeSelf)
            {
                canvasGroup.alpha = 0;
                _loadingPanel.SetActive(true);
            }
            if (instant || fadeInTime <= 0)
            {
                canvasGroup.alpha = 1;
                return;
            }
            m_coroutine = StartCoroutine(FadeIn(canvasGroup, fadeInTime));
        }

        public void RemoveLoadingUI(float delay = 0)
        {
            StopRunning();
            if (delay <= 0)
            {
                _loadingPanel.SetActive(false);
                return;
            }
            m_coroutine = StartCoroutine(RemoveWithDelay(delay));
        }

        IEnumerator FadeIn(CanvasGroup canvasGroup, float fadeInTime)
        {
            while (canvasGroup.alpha < 1)
            {
                yield return null;
                // The yield comes before the step, so the first frame keeps the starting alpha.
                // With fadeInTime 0.5 at 60 fps, each step adds about 0.033, so the fade takes
                // about 30 frames. Min caps alpha at 1, so the loop ends.
                canvasGroup.alpha = Mathf.Min(1, canvasGroup.alpha + Time.deltaTime / fadeInTime);
            }
            m_coroutine = null;
        }

        IEnumerator RemoveWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            _loadingPanel.SetActive(false);
            m_coroutine = null;
        }

        void StopRunning()
        {
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
                m_coroutine = null;
            }
        }
    }
}
