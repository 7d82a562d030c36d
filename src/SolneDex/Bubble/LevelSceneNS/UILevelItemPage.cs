/*
 * Shows one page of levels in a grid for a range of level names set by Init. UpdateLevelItemUI
 * fills each slot from LevelManager data and hides slots past the range. Button clicks are turned
 * into level names and raised through m_onLevelItemClickEvent, and PlayAnim drops the visible
 * items into place one after another.
 */
using DG.Tweening;
using SolneDex.Bubble.Level;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolneDex.Bubble.LevelSceneNS
{
    public class UILevelItemPage : MonoBehaviour
    {
        public GridLayoutGroup m_groupLayout { get;private set; }

        public int m_episodeName {get;private set;}
        public int m_levelNameStart { get; private set; }
        public int m_levelNameEnd { get; private set; }

        [SerializeField]
        public List<UILevelItem> m_itemList;

        public PageViewItem m_pageItem { get;private set; }

        public float m_animDelay = 0.25f;
        public float m_animFactor = 12;
        public float m_animDurationPerItem = 0.6f;

        void Awake()
        {
            m_groupLayout = GetComponentInChildren<GridLayoutGroup>();
            m_pageItem = GetComponent<PageViewItem>();
        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0;i < m_itemList.Count;++i)
            {
                SetupButtonCallback(m_itemList[i].m_button, i);
            }
        }

        /// <summary>
        /// A separate method gives each listener its own copy of index; a lambda written inside the
        /// for loop would capture the shared loop variable instead.
        /// </summary>
        void SetupButtonCallback(Button button,int index)
        {
            button.onClick.AddListener(()=> 
            {
                OnLevelItemClick(index);
            });
        }

        /// <summary>
        /// The range is half-open: it runs from levelNameStart up to but not including
        /// levelNameEnd. Call this before UpdateLevelItemUI or any click, since both read the
        /// range.
        /// </summary>
        public void Init(int episodeName, int levelNameStart, int levelNameEnd)
        {
            m_episodeName = episodeName;
            m_levelNameStart = levelNameStart;
            m_levelNameEnd = levelNameEnd;
        }

        public void UpdateLevelItemUI()
        {
            var levelManager = Singleton<LevelManager>.Instance;
            // Assumes at least LevelItemPerPage items in m_itemList. Slots past the range are hidden,
            // and PlayAnimCoroutine stops at the first hidden one.
            for (int levelIndex = 0; levelIndex < LevelItemViewCtrl.LevelItemPerPage; ++levelIndex)
            {
                int levelName = m_levelNameStart + levelIndex;
                // With start 21 and end 25, slots 0 to 3 show levels 21 to 24 and every later slot
                // is hidden.
                if (levelName >= m_levelNameEnd)
                {
                    m_itemList[levelIndex].m_rootRectTransform.gameObject.SetActive(false);
                }
                else
                {
                    var item = m_itemList[levelIndex];
                    var levelItemInfo = levelManager.GetlevelInfo(levelName);

                    item.m_rootRectTransform.gameObject.SetActive(true);
                    item.SetLocked(!levelItemInfo.m_status.m_isUnlocked);
                    item.SetStar(levelItemInfo.m_status.m_highestStars);
                    item.m_levelName.text = levelName.ToString();
                }
            }
        }

        public event Action<int> m_onLevelItemClickEvent;

        void OnLevelItemClick(int index)
        {
            if (m_onLevelItemClickEvent != null)
            {
                // Turns the slot index back into a level name, so slot 3 on a page starting at 21
                // reports 24.
                m_onLevelItemClickEvent(index + m_levelNameStart);
            }
        }

        public void PlayAnim(Action onCompleteCallback = null)
        {
            // The coroutine runs on this object, so deactivating it stops the coroutine.
            StartCoroutine(PlayAnimCoroutine(onCompleteCallback));
        }

        System.Collections.IEnumerator PlayAnimCoroutine(Action onCompleteCallback = null)
        {
            // A zero or negative delay starts the tweens in the same frame.
            if (m_animDelay > 0)
            {
                yield return new WaitForSeconds(m_animDelay);
            }

            float duration = m_animDurationPerItem;
            for (int i = 0; i < m_itemList.Count; ++i)
            {
                var item = m_itemList[i];
                if(!item.m_rootRectTransform.gameObject.activeSelf)
                {
                    break;
                }
                // Each item starts 100 units above its rest position and bounces down to 0.
                item.m_rootRectTransform.anchoredPosition = new Vector2(0, 100);
                int row = i / 4;
                int column = i % 4;
                // Delay is (row*0.6 + column*0.6)/m_animFactor after m_animDelay, with 4 columns.
                // Item 5 (row 1, column 1) gets 1.2/12 = 0.1 s.
                float rowDelay = duration * row;

                // The coroutine ends as soon as every tween is scheduled, not when the tweens
                // finish.
                item.m_rootRectTransform.DOAnchorPosY(0, duration, false).SetEase(Ease.OutBounce).SetDelay((rowDelay + column * duration) / m_animFactor);
            }
        }
    }
}
