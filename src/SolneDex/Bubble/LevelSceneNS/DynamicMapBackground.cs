/*
 * Loads a map sprite from Resources while a range trigger reports this object visible, and clears
 * the sprite m_delayToRelease seconds after it is hidden. A load or release still waiting on its
 * delay is cancelled when visibility flips back, leaving the sprite as it was. The m_isLoading and
 * m_isReleasing flags keep at most one pending coroutine of each kind.
 */
using System.Collections;
using SolneDex.RangeTrigger;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS
{
    public class DynamicMapBackground : MonoBehaviour
    {
        private MapRenderer m_mapRenderer;
        public float m_delayToRelease = 1F;
        public float m_delayToLoad;

        private bool m_isLoading;
        private bool m_isReleasing;
        private Coroutine m_loadingCoroutine;
        private Coroutine m_releaseCoroutine;
        private RangeTriggerClient m_trigger;

        private void Awake()
        {
            m_mapRenderer = GetComponent<MapRenderer>();
            m_trigger = GetComponent<RangeTriggerClient>();
            m_trigger.m_isVisible = m_mapRenderer.m_spriteRenderer.sprite != null || true;
            m_isLoading = false;
            m_isReleasing = false;
        }

        private void Start()
        {
            m_trigger.m_onRangeVisibilityEvent += OnVisibleChanged;
        }

        protected void OnVisibleChanged(RangeTriggerClient trigger)
        {
            var visible = trigger.m_isVisible;
            if (visible)
            {
                // Visible again before the delayed release ran: cancel it and keep the current
                // sprite instead of reloading it.
                if (m_isReleasing)
                {
                    StopCoroutine(m_releaseCoroutine);
                    m_releaseCoroutine = null;
                    m_isReleasing = false;
                }
                else if (m_mapRenderer.m_spriteRenderer.sprite == null)
                {
                    StartLoad();
                }
            }
            else
            {
                // Hidden before the delayed load finished: cancel it, so the sprite is never
                // fetched.
                if (m_isLoading)
                {
                    StopCoroutine(m_loadingCoroutine);
                    m_loadingCoroutine = null;
                    m_isLoading = false;
                }
                else if (m_mapRenderer.m_spriteRenderer.sprite != null)
                {
                    StartRelease();
                }
            }
        }


        private void StartLoad()
        {
            if (m_isLoading) return;

            if (m_delayToLoad > 0)
            {
                m_isLoading = true;
                m_loadingCoroutine = StartCoroutine(LoadingCoroutine());
                // StartCoroutine runs up to the first yield at once; if the coroutine already
                // finished there, it cleared the flag, so the stale handle is dropped.
                if (m_isLoading == false) m_loadingCoroutine = null;
            }
            else
            {
                // No delay, so the sprite is loaded synchronously without setting m_isLoading.
                var map = Resources.Load<Sprite>(m_mapRenderer.m_filePath);
                m_mapRenderer.m_spriteRenderer.sprite = map;
            }
        }

        private void StartRelease()
        {
            if (m_isReleasing) return;

            m_isReleasing = true;
            m_releaseCoroutine = StartCoroutine(ReleaseCoroutine());
            // With m_delayToRelease at zero or below, ReleaseCoroutine finishes inside
            // StartCoroutine and resets the flag, so the handle is dropped.
            if (!m_isReleasing) m_releaseCoroutine = null;
        }


        private IEnumerator LoadingCoroutine()
        {
            if (m_delayToLoad > 0) yield return new WaitForSeconds(m_delayToLoad);

            var map = Resources.Load<Sprite>(m_mapRenderer.m_filePath);
            m_mapRenderer.m_spriteRenderer.sprite = map;
            m_isLoading = false;
            m_loadingCoroutine = null;
        }

        private IEnumerator ReleaseCoroutine()
        {
            if (m_delayToRelease > 0) yield return new WaitForSeconds(m_delayToRelease);

            m_mapRenderer.m_spriteRenderer.sprite = null;
            m_isReleasing = false;
            m_releaseCoroutine = null;
        }
    }
}
