/*
 * Drives the pre-level popup. Init resets the per-showing state, records the coin balance and runs
 * UpdateUI, which loads the level's item types into the purchase slots and the explanation rows.
 * Giftbox setup needs both the finished in-animation and the loaded level data, and whichever of
 * the two comes second triggers it. Slots spend and refund coins as they are toggled, OnCoinChange
 * redraws their affordability, and closing the popup refunds paid selections. The public
 * CollectPreGameBooster turns selected slots and gifted awards into either inventory items or
 * entries in m_gamePlaySettings.m_preGameBooster.
 */
using System.Collections;
using SolneDex.Analytics;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;
using SolneDex.UI.InOut;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Audio;
using SolneDex.Advertisement;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Level;
using TMPro;

namespace SolneDex.Bubble.GameUI
{
    public class UIStartGamePopup : MonoBehaviour
    {
        [SerializeField] private Button m_playButton = null;

        [SerializeField] private UIGiftboxAnimControler m_giftboxAnimCtr;

        /// <summary>
        /// Prop item of buyed.
        /// </summary>
        [SerializeField] private UIStartGame_AwardProp m_awardProp = null;

        /// <summary>
        /// Set to "Level N" by Init.
        /// </summary>
        public TextMeshProUGUI m_levelNameText;

        /// <summary>
        /// Cleared in Init and OnDisable, so listeners added for one showing do not carry over to
        /// the next; subscribe after Init.
        /// </summary>
        public event System.Action<UIStartGamePopup> m_onPlayButtonClickEvent;

        private UIPopup m_popup;

        /// <summary>
        /// Index i pairs with m_explainPropItems[i] in UpdateUI, so that array must be at least as
        /// long as this one.
        /// </summary>
        [SerializeField] private UIStartGame_Item[] m_items;

        [SerializeField] private UIStartGame_ExplainPropItem[] m_explainPropItems;

        [SerializeField] private Button m_explainButton;

        //介绍道具的面板
        [SerializeField] private GameObject m_explainPanel;

        //礼物盒面板
        [SerializeField] private GameObject m_giftboxPanel;

        //去广告的内容
        [SerializeField] private GameObject m_noAdsPanel;

        /// <summary>
        /// Item types of the loaded level, assigned by UpdateUI. A null or empty value makes
        /// UpdateGiftboxBtnAvailabled treat the giftbox as having no props.
        /// </summary>
        private GameItem.Type[] m_shopProps;

        /// <summary>
        /// 弹出界面时候所拥有的金币
        /// </summary>
        private int m_StartTotalCoin;

        /// <summary>
        /// Set when OnInAnimationComplete runs the giftbox setup. Together with the next two flags,
        /// it lets either OnInAnimationComplete or UpdateUI run that setup, depending on which
        /// finishes last.
        /// </summary>
        private bool m_handledInitedGiftbox;

        /// <summary>
        /// True once the in-animation has finished, so UpdateUI knows it must run the giftbox setup
        /// itself.
        /// </summary>
        private bool m_showAnimCompleted;

        /// <summary>
        /// True once UpdateUI has filled the slots, so OnInAnimationComplete knows it can run the
        /// giftbox setup.
        /// </summary>
        private bool m_isLoadedRes;

        /// <summary>
        /// 玩家是否点击开始游戏
        /// </summary>
        public bool m_isPlayButtonClick { get; private set; }

        /// <summary>
        /// The game play settings which player has setting.
        /// </summary>
        public GamPlaySettings m_gamePlaySettings { get; private set; }

        /// <summary>
        /// These listeners are attached once for the component's lifetime; Init, which runs for
        /// each showing, does not add them again.
        /// </summary>
        private void Awake()
        {
            m_playButton.onClick.AddListener(() => { OnPlayButtonClick(); });

            m_popup = GetComponent<UIPopup>();
            m_popup.m_mainAnimation.GetAnimationSet(UIAnimationType.In).m_onAnimtionStartEvent
                .AddListener(OnInAnimationStart);
            m_popup.m_mainAnimation.GetAnimationSet(UIAnimationType.In).m_onAnimtionCompleteEvent
                .AddListener(OnInAnimationComplete);

            m_shopProps = null;

            m_giftboxAnimCtr.m_onGiftboxClickedEvent += OnGiftboxClicked;
        }

        /// <summary>
        /// Must run before each showing. It resets the flags that the animation and load paths rely
        /// on. The fresh GamPlaySettings also empties the booster list, which CollectPreGameBooster
        /// would otherwise treat as already collected.
        /// </summary>
        public void Init(int levelName)
        {
            m_onPlayButtonClickEvent = null;

            m_isPlayButtonClick = false;
            m_handledInitedGiftbox = false;
            m_showAnimCompleted = false;
            m_isLoadedRes = false;

            m_StartTotalCoin = Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin);

            for (int i = 0; i < m_items.Length; i++)
            {
                var item = m_items[i];
                item.Init();
            }

            m_awardProp.Init();

            m_gamePlaySettings = new GamPlaySettings();
            m_gamePlaySettings.m_levelName = levelName;

            // Stays disabled until UpdateUI has filled the explanation rows, and stays disabled if
            // the level has no items.
            m_explainButton.interactable = false;
            m_giftboxAnimCtr.gameObject.SetActive(false);
            
            m_levelNameText.text = $"Level {levelName}";
            // UpdateUI contains no yield return, so StartCoroutine runs its whole body before
            // returning here.
            StartCoroutine(UpdateUI());
        }

        public void OnExplainCloseBtnClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            m_giftboxPanel.SetActive(true);
            m_explainPanel.SetActive(false);
        }

        /// <summary>
        /// The explanation and giftbox panels share space: opening one hides the other.
        /// </summary>
        public void OnExplainBtnClicked()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            m_giftboxPanel.SetActive(false);
            m_explainPanel.SetActive(true);
        }

        /// <summary>
        /// Get important information from UI .
        /// </summary>
        public void CollectPreGameBooster()
        {
            //保留的代码之前开始界面是一次性的，包括默认免费赠送的道具
            if (m_gamePlaySettings.m_preGameBooster.Count > 0)
            {
                // Once the list holds anything, later calls return here, adding no entries and
                // granting no inventory.
                return;
            }

            for (int i = 0; i < m_items.Length; i++)
            {
                var item = m_items[i];

                // An active selection image marks a slot the player paid for, or one that the
                // giftbox award marked as obtained.
                if (!item.m_selectedImg.gameObject.activeSelf)
                {
                    continue;
                }

                var saleItem = ResourceManager.Instance.m_saleItemInfo.GetItemByGameItemType(item.m_itemType,
                    SaleItemInfo.SaleAt.PreGame);

                if (saleItem == null)
                {
                    continue;
                }

                // A sale entry named None counts as a pre-booster without any lookup.
                var isPreBooster = true;
                if (saleItem.m_name != GameItem.Type.None)
                {
                    GameItemInfo.Item itemInfo = ResourceManager.Instance.m_gameItemInfo.GetItemInfo(saleItem.m_name);

                    isPreBooster = itemInfo.m_isPreBooster;
                }

                // Items not flagged as pre-boosters go straight into inventory, one each;
                // pre-boosters and Award8 go into the settings list instead. For example, a
                // selected slot whose item info has m_isPreBooster false adds 1 of its type to the
                // inventory.
                if (!isPreBooster && item.m_itemType != GameItem.Type.Award8)
                {
                    Player.Instance.m_inventory.AddItem(item.m_itemType, 1);
                }
                else
                {
                    m_gamePlaySettings.m_preGameBooster.Add(saleItem);
                }
            }

            // Gifted awards need no selection check: every visible award slot with a type is
            // taken, using the same split as above.
            for (int i = 0; i < m_awardProp.m_propItems.Length; i++)
            {
                var item = m_awardProp.m_propItems[i];

                if (!item.gameObject.activeSelf || item.m_itemType == GameItem.Type.None)
                {
                    continue;
                }

                var saleItem = ResourceManager.Instance.m_saleItemInfo.GetItemByGameItemType(item.m_itemType,
                    SaleItemInfo.SaleAt.PreGame);
                if (saleItem == null)
                {
                    continue;
                }

                var isPreBooster = true;
                if (saleItem.m_name != GameItem.Type.None)
                {
                    GameItemInfo.Item itemInfo = ResourceManager.Instance.m_gameItemInfo.GetItemInfo(saleItem.m_name);

                    isPreBooster = itemInfo.m_isPreBooster;
                }

                if (!isPreBooster && item.m_itemType != GameItem.Type.Award8)
                {
                    Player.Instance.m_inventory.AddItem(item.m_itemType, 1);
                }
                else
                {
                    m_gamePlaySettings.m_preGameBooster.Add(saleItem);
                }
            }
        }

        /// <summary>
        /// Only sets the flag and notifies listeners; it does not hide the popup or collect
        /// boosters itself.
        /// </summary>
        private void OnPlayButtonClick()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);

            m_isPlayButtonClick = true;

            if (m_onPlayButtonClickEvent != null)
            {
                m_onPlayButtonClickEvent.Invoke(this);
            }
        }

        private void OnHideByButton(UIButton button)
        {
            OnHideBySelf();
        }

        /// <summary>
        /// Hides the top bar that UpdateUI showed, but only while a GamePlayScene instance exists.
        /// </summary>
        private void OnHideBySelf()
        {
            //隐藏界面准备开始游戏，我们需要隐藏上方的UI，由弹出时候显示的 
            if (GamePlayScene.Instance != null)
            {
                this.FindObjectOfTypeInCache<UITopBar>().Hide(true);
            }
        }

        private void OnInAnimationStart(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
        }

        /// <summary>
        /// If the data is already loaded, giftbox setup runs now and is marked done; otherwise
        /// UpdateUI runs it when it finishes, because m_showAnimCompleted is now true.
        /// </summary>
        private void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_isLoadedRes)
            {
                UpdateGiftboxBtnAvailabled();
                m_handledInitedGiftbox = true;
            }

            m_showAnimCompleted = true;
        }

        /// <summary>
        /// A coin change can alter the affordability of every slot, so all of them redraw; a change
        /// to any other type redraws only the slots of that type.
        /// </summary>
        private void OnCoinChange(GameItem.Type type, int count)
        {
            for (int i = 0; i < m_items.Length; i++)
            {
                if (type == GameItem.Type.Coin || type == m_items[i].m_itemType)
                {
                    m_items[i].UpdateUI();
                }
            }
        }

        /// <summary>
        /// Refunds paid selections through CancelObtainItem before hiding; that call also clears
        /// each slot's type.
        /// </summary>
        public void OnCloseBtnClicked()
        {
            OnHideBySelf();
            for (int i = 0; i < m_items.Length; i++)
            {
                var item = m_items[i];

                item.CancelObtainItem();
            }

            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            var popup = GetComponent<UIPopup>();
            UIManager.Instance.HidePopup(popup);
        }

        /// <summary>
        /// The award row appears only in the open animation's callback; ShowPropAnim then picks the
        /// awards from the current slots.
        /// </summary>
        public void OnGiftboxClicked()
        {
            m_giftboxAnimCtr.PlayOpenAnim(() =>
            {
                m_awardProp.gameObject.SetActive(true);
                m_awardProp.ShowPropAnim(m_items);
            });
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_2);

            GameAnalyticsManager.Instance.OnEvent(GameAnalyticsManager.EventName.event_start_game_open_giftbox);
        }

        private void OnEnable()
        {
            Player.Instance.m_inventory.m_onGameItemChangeEvent += OnCoinChange;
        }

        private void OnDisable()
        {
            // The HasInstance check keeps disabling from touching Player.Instance when no instance
            // exists.
            if (Player.HasInstance)
            {
                Player.Instance.m_inventory.m_onGameItemChangeEvent -= OnCoinChange;
            }

            m_onPlayButtonClickEvent = null;
        }

        /// <summary>
        /// The giftbox is offered only when the ad manager reports it available and the player is
        /// not in no-ads mode; otherwise the no-ads panel shows instead. PlayInitAnim gets true as
        /// its first argument when the level has no items. The first-open mark is written only when
        /// there are props and IsFirstOpenGiftbox returns true. For example, with the giftbox
        /// available, three level items and a first opening, MarkFirstOpenedGiftbox runs.
        /// </summary>
        private void UpdateGiftboxBtnAvailabled()
        {
            var isNoAds = Player.Instance.IsNoAdMode();
            var mAdv = AdvertisementManager.Instance;
            var availabled = mAdv.IsGiftboxAvailabled() && !isNoAds;

            var hasShopProps = availabled && (m_shopProps != null && m_shopProps.Length > 0);
            var canInitAnim = hasShopProps && Player.Instance.IsFirstOpenGiftbox();

            if (!availabled)
            {
                m_noAdsPanel.SetActive(true);
                m_giftboxPanel.SetActive(false);
            }
            else
            {
                m_giftboxPanel.SetActive(true);
                m_noAdsPanel.SetActive(false);
                m_giftboxAnimCtr.PlayInitAnim(!hasShopProps, canInitAnim);
                if (canInitAnim)
                {
                    Player.Instance.MarkFirstOpenedGiftbox();
                }
            }
        }

        /// <summary>
        /// Update all ui item.
        /// </summary>
        private IEnumerator UpdateUI()
        {
            // Stops here if Init has not yet created the settings.
            if (m_gamePlaySettings == null)
            {
                yield break;
            }

            var topBar = this.FindObjectOfTypeInCache<UITopBar>();
            // OnHideBySelf hides this top bar again.
            topBar.Show(true);

            var levelDefinition = LevelManager.Instance.LoadLevel(m_gamePlaySettings.m_levelName);
            var shopProps = levelDefinition.m_gameItems;
            // With no level items the method stops before m_isLoadedRes is set, so giftbox setup
            // never runs and the explain button stays disabled for this showing.
            if (shopProps == null || shopProps.Length == 0)
            {
                Debug.LogWarningFormat("update ui fail,the level {0} unset shop prop items.",
                    m_gamePlaySettings.m_levelName);
                yield break;
            }

            // Slots beyond the level's item count are hidden together with their explanation rows;
            // for example, 2 level items and 3 slots hide index 2. Level items beyond the slot
            // count are not shown.
            var count = Mathf.Min(shopProps.Length, m_items.Length);
            for (int i = 0; i < m_items.Length; i++)
            {
                if (i >= count)
                {
                    m_explainPropItems[i].gameObject.SetActive(false);
                    m_items[i].gameObject.SetActive(false);
                    continue;
                }

                m_items[i].gameObject.SetActive(true);
                m_items[i].SetItemType(shopProps[i]);

                m_explainPropItems[i].gameObject.SetActive(true);
                m_explainPropItems[i].SetItemType(shopProps[i]);
            }

            m_shopProps = shopProps;
            
            m_isLoadedRes = true;
            
            //只有当界面显示完毕后才做这个初始化，因为背景闪烁的动画会影响界面显示比如图片的闪烁问题
            if (m_showAnimCompleted && !m_handledInitedGiftbox)
            {
                // Reached when the in-animation finished before loading, so OnInAnimationComplete
                // skipped the giftbox setup and it runs here.
                UpdateGiftboxBtnAvailabled();
            }

            m_explainButton.interactable = true;
        }
    }
}
