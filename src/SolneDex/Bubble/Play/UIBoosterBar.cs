/*
 * Connects a bar of booster buttons to the player's inventory and the game event stream. A click
 * passes checks for a blocked button, a blocked shot and an empty stock; an empty stock opens a
 * buy popup and, once it closes, retries the click if stock is now above zero, while a booster in
 * stock is announced through GameEvent. Boosters refresh on every inventory change and are
 * unblocked on game start. HighlightItem moves a booster's widget under a highlight root and later
 * puts it back.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using SolneDex.Analytics;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Event;
using SolneDex.Facebook;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
    public class UIBoosterBar : UIBaseBoosterBar {

        private UIBooster[] m_bootserList;

        [SerializeField]
        private CanvasGroup canvasGroup;

        private Player m_player;

        private void Awake() {
            InitBoosters();
        }

        private void InitBoosters() {
            m_bootserList = GetComponentsInChildren<UIBooster>(true);
            for(int i=0;i<m_bootserList.Length;i++) {
                // Copied into a loop-local variable so each listener captures its own booster, not
                // the shared index.
                UIBooster booster = m_bootserList[i];

                booster.m_button.onClick.AddListener(() => {
                    OnBoosterClick(booster);
                });
            }
        }

        private void ShowReplenishment(GameItem.Type type, bool useAfterBuy) {
            StartCoroutine(ShowReplenishmentCoroutine(type, useAfterBuy));
        }

        private IEnumerator ShowReplenishmentCoroutine(GameItem.Type type, bool useAfterBuy) {
            // The popup is pushed and then polled every frame; the coroutine resumes only after
            // the popup object becomes inactive.
            UIBuyBoosterPopup popup = UIManager.Instance.PushPopup(UIPopupNameType.BuyBooster).GetComponent<UIBuyBoosterPopup>();
            popup.Init(type);
            while(popup.gameObject.activeSelf) {
                yield return null;
            }

            // The click is retried only when asked for and the purchase left stock above zero;
            // closing without buying ends here.
            if(useAfterBuy && m_player.m_inventory.GetItemCount(type) > 0) {
                OnBoosterClick(GetUIBoosterByGameItemType(type));
            }
        }

        /// <summary>
        /// Returns true only when the running tutorial is the inventory tutorial, which it stops;
        /// the result travels with the click event.
        /// </summary>
        public override bool HideTutorial() {
            var tutorial = TutorialManager.Instance.m_curTutorial;
            if(tutorial == null) {
                return false;
            }
            if(tutorial.Type == TutorialType.Inventory) {
                tutorial.StopTutorial();
                return true;
            }
		    return false;
        }

        private void OnBoosterClick(UIBooster item) {
            if(item.m_blocked) {
                
                return;
            }
            var logicMgr = this.FindObjectOfTypeInCache<SolneDex.Bubble.Play.Logic.LogicManager>();
            // No booster can be used while shooting is blocked for any reason.
            if(logicMgr.m_shootLogic.m_blockReason != ShootLogic.BlockReasonType.None) {
                
                return;
            }

            // Runs before the stock check, so the inventory tutorial stops even when the click
            // ends at the buy popup.
            var tipPopUp = HideTutorial();

            Inventory inventory = m_player.m_inventory;
            if(inventory.GetItemCount(item.m_type) <= 0) {
                ShowReplenishment(item.m_type, true);
                return;
            }

            // Only the magic bottle blocks its own button after use; UpdateBooster(true) on game
            // start clears the block.
            if(item.m_type == GameItem.Type.MagicBottle) {
                item.SetBlock(true);
            }
            BubbleType.Type bubbleType = ItemTypeToBubbleType(item.m_type);
            GameEvent.OnPlayerClickBoosterItem(item.m_type, bubbleType, tipPopUp);
        }

        public override bool m_lock {
            set {
                // Locking makes the whole group non-interactable without touching each button.
                this.canvasGroup.interactable = !value;
            }
        }

        void Start()
        {
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
            // BoosterBarManager takes the item for every bar; this bar refreshes on the inventory
            // change.

            m_player = Singleton<Player>.Instance;
            // m_player is assigned here rather than in Awake; the click, buy and consume paths all
            // dereference it.
            m_player.m_inventory.m_onGameItemChangeEvent += OnInventoryCountChange;
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);

            // Removes the handler so inventory changes after destruction don't call into this bar.
            m_player.m_inventory.m_onGameItemChangeEvent -= OnInventoryCountChange;
        }

        /// <summary>
        /// Both arguments are ignored; any item change refreshes every booster.
        /// </summary>
        public void OnInventoryCountChange(GameItem.Type name, int c) {
            UpdateBooster();
        }

        void OnGameStart(OnGameStartEvent e)
        {
            UpdateBooster(true);
        }

        private void UpdateBooster(bool clearBlock = false)
        {
            for(int i=0;i<m_bootserList.Length;i++) {
                UIBooster item = m_bootserList[i];
                // Destroyed entries compare equal to null under Unity's overloaded ==, and are
                // skipped.
                if(item == null) continue;

                if(clearBlock) {
                    item.SetBlock(false);
                }
                item.UpdateState();
            }
        }

        public UIBooster GetUIBoosterByGameItemType(GameItem.Type type) {
            for(int i=0;i<m_bootserList.Length;i++) {
                UIBooster item = m_bootserList[i];
                if(item == null) continue;
                if(item.m_type == type) {
                    return item;
                }

                // Entries scanned before the match also get UpdateState; null is returned when no
                // booster has the type.
                item.UpdateState();
            }

            return null;
        }

        /// <summary>
        /// Resolves the consumed item, mapping the bubble type back when itemType is None, consumes
        /// it, reports usage for sellable items, then refreshes the bar.
        /// </summary>
        private void OnComsumeInventoryItem(OnComsumeInventoryItemEvent e)
        {
            Inventory inventory = m_player.m_inventory;

            var type = e.itemType;
            if(e.itemType == GameItem.Type.None) {
                // A bubble type with no booster item maps to None and the handler returns without
                // consuming anything.
                GameItem.Type itemType = BubbleTypeToItemType(e.bubbleType);
                if(itemType == GameItem.Type.None) return;
                type = itemType;
                inventory.ConsumeItem(itemType);
            }
            else {
                inventory.ConsumeItem(e.itemType);
            }

            if(type != GameItem.Type.None && type != GameItem.Type.Coin && type != GameItem.Type.Award10) {
                SaleItemInfo itemInfo = ResourceManager.Instance.m_saleItemInfo;
                var item = itemInfo.GetItemByGameItemType(type, SaleItemInfo.SaleAt.Shop | SaleItemInfo.SaleAt.PreGame | SaleItemInfo.SaleAt.InGame);
                // Unit price uses integer division of the pack's coin cost by its count, e.g. 250
                // coins for 3 items gives 83.
                int unitPrice = item.m_coin / item.m_count;

		        var gaMgr = CachedMonoBehavior<GameAnalyticsManager>.Instance;
		        gaMgr.UseProp(type.ToString(), 1, unitPrice);
            }

            UpdateBooster();
        }

        /// <summary>
        /// This and BubbleTypeToItemType are inverse for the four bubble boosters; anything else
        /// maps to None.
        /// </summary>
        public static BubbleType.Type ItemTypeToBubbleType(GameItem.Type type)
        {
            switch(type) {
                case GameItem.Type.FireBubble:      return BubbleType.Type.FireBubble;
                case GameItem.Type.LavaBubble:      return BubbleType.Type.LavaBubble;
                case GameItem.Type.RainbowBuble:    return BubbleType.Type.RainbowBubble;
                case GameItem.Type.BombBubble:      return BubbleType.Type.BombBubble;
                default:
                    return BubbleType.Type.None;
            }
        }

        public static GameItem.Type BubbleTypeToItemType(BubbleType.Type type)
        {
            switch(type) {
                case BubbleType.Type.FireBubble:      return GameItem.Type.FireBubble;
                case BubbleType.Type.RainbowBubble:   return GameItem.Type.RainbowBuble;
                case BubbleType.Type.LavaBubble:      return GameItem.Type.LavaBubble;
                case BubbleType.Type.BombBubble:      return GameItem.Type.BombBubble;
            }

            return GameItem.Type.None;
        }

        [SerializeField]
        private GameObject                  _highlightRoot;

        [SerializeField]
        private Canvas                      _thisCanvas;

        private UIBooster                   m_curHighlightBooster = null;

        public override UIBaseBooster HighlightItem(GameItem.Type type, bool hightLight) {
            if(hightLight) {
                // Only one booster can be highlighted at a time; a second request logs an error
                // and returns null.
                if(m_curHighlightBooster != null) {
                    Debug.LogError("error");
                    return null;
                }

                m_curHighlightBooster = m_bootserList.FirstOrDefault(item => {
                    return item.m_type == type;
                });

                UIBooster childBooster = m_curHighlightBooster.GetComponentInChildren<UIBooster>();
                RectTransform itemTrans = childBooster.GetComponent<RectTransform>();
                RectTransform boosterTrans = m_curHighlightBooster.GetComponent<RectTransform>();
                // The widget is centre-anchored and given the booster's size before reparenting,
                // and SetParent keeps its world position, so it stays in place under the highlight
                // root.
                itemTrans.anchorMax = new Vector2(0.5f, 0.5f);
                itemTrans.anchorMin = new Vector2(0.5f, 0.5f);
                itemTrans.sizeDelta = boosterTrans.sizeDelta;


                childBooster.transform.SetParent(_highlightRoot.transform, true);
                return childBooster;
            }
            else {
                UIBooster childBooster = _highlightRoot.transform.GetComponentInChildren<UIBooster>();
                RectTransform itemTrans = childBooster.GetComponent<RectTransform>();
                // Undo path: reparented without keeping world position, then stretched to fill the
                // booster with zero size and offset.
                childBooster.transform.SetParent(m_curHighlightBooster.transform, false);
                itemTrans.anchorMax = Vector2.one;
                itemTrans.anchorMin = Vector2.zero;
                itemTrans.sizeDelta = Vector2.zero;
                itemTrans.anchoredPosition = Vector2.zero;

                // Cleared so the next highlight request is accepted.
                m_curHighlightBooster = null;
                return childBooster;
            }
        }
    }
}
