/*
 * Keeps the top bar's heart count, refill timer and recover-heart button in step with
 * HeartManager, but only while the bar is shown. It subscribes to the heart and timer callbacks
 * when the In animation starts and unsubscribes when the Out animation starts. Show and Hide skip
 * a request that is already playing or already done, and finish the opposite animation first. The
 * recover button grants one heart and opens a popup, and it stays non-interactable until that
 * popup hides. Coin changes are subscribed once the kernel-loaded event fires.
 */
using DG.Tweening;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Play;
using SolneDex.UI;
using SolneDex.UI.InOut;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UITopBar : MonoBehaviour
    {
        [SerializeField]
        private UIInOutAnimation m_topBarAnim;
        [SerializeField]
        private Button m_settingBtn;
        [SerializeField]
        private Button m_recoverHeartBtn;
        [SerializeField]
        private TextMeshProUGUI m_timerTxt;
        [SerializeField]
        private TextMeshProUGUI m_heartTxt;

        private void Awake()
        {
            // Snaps the bar onto its anchor point when it wakes.
            RectTransform savedRect = GetComponent<RectTransform>();
            savedRect.anchoredPosition = Vector2.zero;
            m_settingBtn.onClick.AddListener(OnSettingClk);
            m_recoverHeartBtn.onClick.AddListener(OnRecoverHeartClk);
            // Heart subscriptions follow the In/Out animation starts, not enable/disable, so the
            // handlers live exactly while the bar is coming in or shown.
            m_topBarAnim.GetAnimationSet(UIAnimationType.In).m_onAnimtionStartEvent.AddListener(OnInAnimationStart);
            m_topBarAnim.GetAnimationSet(UIAnimationType.Out).m_onAnimtionStartEvent.AddListener(OnOutAnimationStart);
        }

        private void OnOutAnimationStart(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            // Pairs with the += in OnInAnimationStart; Show and Hide refuse to replay the same
            // animation, which keeps the handlers from being added twice.
            HeartManager.Instance.m_onHeartChangedCallback -= OnHeartCountChanged;
            HeartManager.Instance.m_onTimerUpdateCallback -= OnHeartRemainTimerChanged;
        }

        private void OnInAnimationStart(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            HeartManager.Instance.m_onHeartChangedCallback += OnHeartCountChanged;
            HeartManager.Instance.m_onTimerUpdateCallback += OnHeartRemainTimerChanged;
            UpdateHeartTimeUI();
            UpdateRecoverHeartBtn();
            // The settings button appears only outside gameplay, that is, when
            // GamePlayScene.Instance is null.
            m_settingBtn.gameObject.SetActive(GamePlayScene.Instance == null);
        }

        /// <summary>
        /// Runs on show, on every heart or timer change, and after the recover popup hides.
        /// </summary>
        private void UpdateRecoverHeartBtn()
        {
            bool giftboxAvailabled = Singleton<Advertisement.AdvertisementManager>.Instance.IsGiftboxAvailabled();
            int currHeart = HeartManager.Instance.GetHeartCount();
            // The button shows only when there is room for a heart and the giftbox is available.
            bool hasRoomForHeart = currHeart < HeartManager.Instance.GetMaxHeart();
            m_recoverHeartBtn.gameObject.SetActive(hasRoomForHeart && giftboxAvailabled);

        }

        private void UpdateHeartTimeUI()
        {
            // Leaves both texts unchanged when no HeartManager exists.
            if(HeartManager.Instance == null)
            {
                return;
            }
            int heartCount = HeartManager.Instance.GetHeartCount();
            m_heartTxt.text = string.Format("{0}", heartCount);
            // Rounding up keeps a partial second on screen, so 0.2 s left shows 00:01 rather than
            // Full. For example, 125.3 s becomes 126, which is 2 min 6 s and shows as "02:06".
            int totalRemainTimeInSeconds = (int)Math.Ceiling(HeartManager.Instance.GetRemainTime());

            if (totalRemainTimeInSeconds > 0)
            {
                int remainTimeInMins = totalRemainTimeInSeconds / 60;
                int remainTimeInSecs = totalRemainTimeInSeconds % 60;
                // The "00" format pads to two digits but does not cap the value, so 6000 s shows
                // as "100:00".
                m_timerTxt.text = string.Format("{0:00}:{1:00}", remainTimeInMins, remainTimeInSecs);
            }
            else
            {
                m_timerTxt.text = "Full";
            }
        }

        private void OnSettingClk()
        {
            Singleton<UIManager>.Instance.ShowPopup(UIPopupNameType.Setting);
        }

        private void OnRecoverHeartClk()
        {
            // Disabled before the heart is granted, so further taps do nothing until the popup's
            // hide handler below turns it back on.
            m_recoverHeartBtn.interactable = false;

            HeartManager.Instance.AddHeartIsLimit(1);

            UISupplementLifePopup supplementLifePopup = Singleton<UIManager>.Instance.ShowPopup(UIPopupNameType.RecoverHeart).GetComponent<UISupplementLifePopup>();
            // A new handler is attached on each click. It restores interactability and re-checks
            // whether the button should still be visible.
            supplementLifePopup.m_onHidedEvent += () =>
            {
                m_recoverHeartBtn.interactable = true;
                UpdateRecoverHeartBtn();
            };
        }

        public void Show(bool instant = false)
        {
            // Does nothing when the bar is already coming in or shown. An Out animation in progress
            // is finished first so that In starts from a settled state.
            if (m_topBarAnim.IsAnimating(UIAnimationType.In) || m_topBarAnim.gameObject.activeInHierarchy && !m_topBarAnim.IsAnimating(UIAnimationType.Out))
            {
                return;
            }
            if (m_topBarAnim.IsAnimating(UIAnimationType.Out))
            {
                m_topBarAnim.FinishAllAnimation();
            }

            m_topBarAnim.PlayAnimation(UIAnimationType.In, instant);
        }

        /// <summary>
        /// Mirrors Show. It returns when the bar is already leaving or inactive in the hierarchy,
        /// and it completes an In animation in progress before playing Out.
        /// </summary>
        public void Hide(bool instant)
        {
            if (m_topBarAnim.IsAnimating(UIAnimationType.Out) || !m_topBarAnim.gameObject.activeInHierarchy)
            {
                return;
            }
            if (m_topBarAnim.IsAnimating(UIAnimationType.In))
            {
                m_topBarAnim.FinishAllAnimation();
            }

            m_topBarAnim.PlayAnimation(UIAnimationType.Out, instant);
        }

        void Start()
        {
            // Waits for the kernel to load, then pushes the current coin count once and subscribes
            // to later inventory changes.
            GameEvent.m_onkernelLoadedEvent += () =>
            {
                OnGameItemChange(GameItem.Type.Coin, Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin));

                Player.Instance.m_inventory.m_onGameItemChangeEvent += OnGameItemChange;
            };
        }

        private void OnDestroy()
        {
            // Checks HasInstance so teardown does not touch Player when none exists.
            if(Player.HasInstance)
            {
                Player.Instance.m_inventory.m_onGameItemChangeEvent -= OnGameItemChange;
            }
        }

        /// <summary>
        /// The count argument is ignored; both values are re-read from HeartManager.
        /// </summary>
        private void OnHeartCountChanged(int count)
        {
            UpdateHeartTimeUI();
            UpdateRecoverHeartBtn();
        }

        /// <summary>
        /// Same refresh as a heart change, so the timer text updates on every timer tick.
        /// </summary>
        private void OnHeartRemainTimerChanged(float remainTime)
        {
            UpdateHeartTimeUI();
            UpdateRecoverHeartBtn();
        }
        private void OnGameItemChange(GameItem.Type type, int count)
        {
            
        }

        public void SetWorldName(int episodeName)
        {
            
        }
    }
}
