/*
 * Manages a sliding panel of booster slots, showing only slots whose item the player holds and
 * sliding the container in or out with speed-based tweens. Awake collects and initialises the
 * slots; InitBooster rebuilds visibility, resizes the container to fit and resets it to the closed
 * position. Show and Hide move through Closed, Openning, Openned and Closing; a call arriving
 * mid-slide kills the tween, jumps the state to that slide's end and calls itself again. Both do
 * nothing when no slot was active at the last InitBooster.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Event;
using SolneDex.Facebook;
using SolneDex.Optimus.Http;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
	public class UIBoosterBar3 : MonoBehaviour {
        public List<UIBooster3> m_boosterList { get; private set; }
        public RectTransform m_containerTransform { get; private set; }

        public float m_showSpeed = 200;
        public float m_hideSpeed = 200;
        public PanelState m_state { get; private set; }

        public bool m_hasBooster { get; private set; }

		void Awake() 
        {
            this.m_boosterList = new List<UIBooster3>();
            var boosters = GetComponentsInChildren<UIBooster3>();
            this.m_boosterList.AddRange(boosters);

            // The first child is the sliding container; its width and anchored x drive both layout
            // and animation.
            m_containerTransform = transform.GetChild(0).GetComponent<RectTransform>();

            foreach(var booster in m_boosterList) {
                booster.Init();
            }

            m_state = PanelState.Closed;
            m_hasBooster = false;
		}

        void Start()
        {
            // Slots stay hidden until InitBooster decides which ones to show.
            HideAllBooster();
        }

        public void HideAllBooster()
        {
            foreach(var booster in m_boosterList) {
                booster.m_slotTransform.gameObject.SetActive(false);
            }
        }

        public int GetBoosterCount()
        {
            // Counts slots whose GameObject is active, not items held in inventory.
            return m_boosterList.Sum(e => e.m_slotTransform.gameObject.activeSelf ? 1 : 0);
        }

        public UIBooster3 GetBooster(int slotIndex)
        {
            // slotIndex must lie within 0 to Count-1, or the list indexer throws.
            return m_boosterList[slotIndex];
        }

        public void InitBooster()
        {
            foreach(var booster in this.m_boosterList)
            {
                booster.m_slotTransform.gameObject.SetActive(false);
                var type = booster.GetGameItemType();
                if(type == GameItem.Type.None) {
                    continue;
                }

                // A slot is shown only when the player holds at least one of its item.
                bool active = Singleton<SolneDex.Bubble.Player>.Instance.m_inventory.GetItemCount(type) > 0;
                if(!active){
                    continue;
                }

                booster.m_slotTransform.gameObject.SetActive(true);
                booster.UpdateUI();
            }

            // Resizing and resetting to x 0 puts the panel back in the closed position before the
            // state is set to Closed; a running slide is stopped first.
            UpdateLayoutFromBooster();
            m_containerTransform.DOKill();
			SetContainerPosX(0);

            m_state = PanelState.Closed;
            m_hasBooster = GetBoosterCount() > 0;
        }

        public void UpdateBoosterUI()
        {
            foreach(var booster in this.m_boosterList) {
                if(!booster.m_slotTransform.gameObject.activeSelf) {
                    continue;
                }
                booster.UpdateUI();
            }
        }

        private void UpdateLayoutFromBooster()
        {
            // Width is the sum of active slots' preferred widths plus the group's left and right
            // padding, e.g. two 100-wide slots with 10 padding each side gives 220.
            float deltaWidth = m_boosterList.Sum(e =>
            {
                if(e.m_slotTransform.gameObject.activeSelf) {
                    return e.m_slotTransform.GetComponent<LayoutElement>().preferredWidth;
                }
                return 0;
            });

            var layout = m_containerTransform.GetComponent<HorizontalLayoutGroup>();
            deltaWidth += layout.padding.horizontal;

            var size = m_containerTransform.sizeDelta;
            size.x = deltaWidth;
            m_containerTransform.sizeDelta = size;

            // Rebuilding now makes rect.size current for a Show called in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_containerTransform);
        }

        public void OnBoosterClick(UIBooster3 booster) 
        {
            var logicMgr = this.FindObjectOfTypeInCache<SolneDex.Bubble.Play.Logic.LogicManager>();
            // A click here never opens a buy popup; a blocked shot or empty stock just returns,
            // and the tutorial flag sent is false.
            if(logicMgr.m_shootLogic.m_blockReason != ShootLogic.BlockReasonType.None) {
                return;
            }

            Inventory inventory = Singleton<SolneDex.Bubble.Player>.Instance.m_inventory;
            var type = booster.GetGameItemType();
            if(inventory.GetItemCount(type) <= 0) {
                return;
            }

            BubbleType.Type bubbleType = BubbleUtility.ItemTypeToBubbleType(type);
            GameEvent.OnPlayerClickBoosterItem(type, bubbleType, false);
        }

        private void SetContainerPosX(float x)
        {
            Vector2 pos = m_containerTransform.anchoredPosition;
            pos.x = x;
            m_containerTransform.anchoredPosition = pos;
        }

        public void Show()
        {
            if(!m_hasBooster) {
                return;
            }

            if(m_state == PanelState.Closed) {
                m_state = PanelState.Openning;

                float posX = 0;
                // Slide direction follows the anchor: a left-anchored container moves left by its
                // width, otherwise right, e.g. a 220-wide panel tweens to -220 or 220.
                if(m_containerTransform.anchorMin.x == 0) {
                    posX = -m_containerTransform.rect.size.x;
                }
                else {
                    posX = m_containerTransform.rect.size.x;
                }
                // SetSpeedBased makes m_showSpeed units per second rather than a duration.
                m_containerTransform.DOAnchorPosX(posX, m_showSpeed).SetSpeedBased().OnComplete(OnShowComplete);
            }
            else if(m_state == PanelState.Closing) {
                // Reversing mid-close: the hide tween is killed and the state forced to Closed, so
                // the recursive call opens from the current position.
                m_containerTransform.DOKill();
                this.OnHideComplete();

                Show();
            }
        }
        private void OnShowComplete()
        {
            m_state = PanelState.Openned;
        }

        public void Hide()
        {
            if(!m_hasBooster) {
                return;
            }

            if(m_state == PanelState.Openned) {
                m_state = PanelState.Closing;
                
                // Closing tweens back to x 0, the position InitBooster resets to.
                m_containerTransform.DOAnchorPosX(0, m_hideSpeed).SetSpeedBased().OnComplete(OnHideComplete);
            }
            else if(m_state == PanelState.Openning) {
                // Same reversal for a hide during opening: forced to Openned, then Hide calls
                // itself again.
                m_containerTransform.DOKill();
                this.OnShowComplete();

                Hide();
            }
        }
        private void OnHideComplete()
        {
            m_state = PanelState.Closed;
        }
	}
}
