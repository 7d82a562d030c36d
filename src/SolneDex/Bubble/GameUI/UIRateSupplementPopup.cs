/*
 * Rate popup with a countdown: each enable restarts the timer at m_delayTime seconds, and each
 * fixed step lowers it and shows the whole seconds left on the progress bar. When the timer
 * reaches zero, the popup hides itself through the UI manager. Clicking the button stops the
 * countdown and raises the rate event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SolneDex.Utilities;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Widget;

using SolneDex.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIRateSupplementPopup : MonoBehaviour
    {
        //fields
        [SerializeField]
        Button m_buttonFree;
        private float m_totalTime;
		[SerializeField]
		int m_delayTime = 10;
		private bool m_isCountdownning = false;

		public UINormalProgressBar m_processBar;

        public event Action m_onButtonRateClickEvent;

        void Start()
        {
			m_buttonFree.onClick.AddListener (OnButtonFreeClick);
			// The bar's maximum is set once here, so it matches m_delayTime as it stood at Start.
			m_processBar.setupMax (m_delayTime);
			Init ();
        }

		void OnEnable()
		{
			// On the first enable, OnEnable runs before Start, so Init runs twice; both calls set
			// the same values.
			Init ();
		}

		void Init()
		{
			m_totalTime = m_delayTime;
			m_isCountdownning = true;
		}

        #region Widget Callback
        void OnButtonFreeClick () {
			m_isCountdownning = false;
			m_totalTime = m_delayTime;
            AudioManager.Instance.PlaySound (SfxSoundType.Sfx_Generic_Button_1);
            if (m_onButtonRateClickEvent != null)
            {
                m_onButtonRateClickEvent();
            }
        }
        #endregion

		void FixedUpdate()
		{
			if(!m_isCountdownning)
			{
				return;
			}

			// Inside FixedUpdate, Time.deltaTime returns the fixed step length.
			m_totalTime -= Time.deltaTime;

			// Truncates to whole seconds and clamps at zero; for example, 9.4 left shows 9 and
			// -0.02 shows 0.
			m_processBar.ProgressValue = Mathf.Max ((int)m_totalTime, 0);

			if (m_totalTime <= 0){
				m_isCountdownning = false;
				// The timer is reset so the next showing starts from the full delay even before
				// Init runs.
				m_totalTime = m_delayTime;

				UIManager uiManager = UIManager.Instance;
				uiManager.HidePopup (UIPopupNameType.RateSupplement, false);
			}
		}

        void OnDisable()
        {
            m_onButtonRateClickEvent = null;
        }
    }
}
