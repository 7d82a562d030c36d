/*
 * Schedules m_targetGameObject to be switched on or off. At most one request waits at a time, held
 * as a coroutine handle so a later call can cancel it.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.UI
{
    /// <summary>
    /// Turns m_targetGameObject on or off after a delay; a new request replaces a pending one.
    /// </summary>
    public class GameObjectEnabler : MonoBehaviour
    {
        public GameObject m_targetGameObject;

        private Coroutine m_pending;

        public void EnableWithDelay(float delay)
        {
            SetActiveWithDelay(true, delay);
        }

        public void DisableWithDelay(float delay)
        {
            SetActiveWithDelay(false, delay);
        }

        private void SetActiveWithDelay(bool active, float delay)
        {
            // Cancelling first means a later zero delay wins: DisableWithDelay(0) after
            // EnableWithDelay(2) leaves the object off.
            if (m_pending != null)
            {
                StopCoroutine(m_pending);
                m_pending = null;
            }
            if (delay <= 0)
            {
                m_targetGameObject.SetActive(active);
                return;
            }
            m_pending = StartCoroutine(SetActiveCoroutine(active, delay));
        }

        private IEnumerator SetActiveCoroutine(bool active, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Cleared before acting, so the handle never refers to a finished coroutine.
            m_pending = null;
            m_targetGameObject.SetActive(active);
        }
    }
}
