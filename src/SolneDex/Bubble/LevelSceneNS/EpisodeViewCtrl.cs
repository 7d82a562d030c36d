/*
 * Drives the episode pager: Init binds each UIEpisodePage child to an episode from LevelManager by
 * index, wires click handlers and resets the page scroll. ShowUI and HideUI fade a CanvasGroup
 * through a Closed, Openning, Openned, Closing cycle, blocking raycasts except when fully open.
 * Page changes in the scroll rect light the matching pagination toggle and raise
 * m_onEpisodeSelectionChangeEvent, while clicks on unlocked episodes raise
 * m_onPlayerClickEpisodeEvent.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;


namespace SolneDex.Bubble.LevelSceneNS
{
    public class EpisodeViewCtrl : MonoBehaviour
    {
        //episode scroll rect control value changed
        public event Action<int> m_onPlayerClickEpisodeEvent;

        //episode scroll rect change selction
        public event Action<int> m_onEpisodeSelectionChangeEvent;

        /// <summary>
        ///     Return current episode on UI.
        /// </summary>
        public int m_currentSelectedEpisodeName
        {
            get
            {
                var page = m_pageScroll.m_currentPageViewItem;
                // No current page yields 0 rather than an episode name.
                if (page == null) return 0;
                return page.GetComponent<UIEpisodePage>().m_episodeInfo.m_episodeName;
            }
        }

        [SerializeField] private PageScrollRect m_pageScroll;
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField] private RectTransform m_paginationRectTransform;

        /// <summary>
        /// ShowUI acts only from Closed; HideUI acts from Openned, or from Openning after forcing
        /// the fade to complete.
        /// </summary>
        private PanelState m_state;

        private readonly List<UIEpisodePage> m_itemList = new List<UIEpisodePage>();


        public void Init()
        {
            m_state = PanelState.Closed;

            m_pageScroll.m_onCurrentPageViewItemChangedEvent += OnCurrentLevelItemPageChanged;

            Layout();
        }

        private void Layout()
        {
            gameObject.SetActive(true);

            var levelManager = Singleton<Level.LevelManager>.Instance;

            LayoutRebuilder.MarkLayoutForRebuild(m_pageScroll.GetComponent<RectTransform>());
            m_itemList.Clear();
            // Pages are matched to episodes by child order, so the scene must hold exactly one
            // UIEpisodePage per episode; on a mismatch the method returns before binding,
            // pagination and page reset.
            GetComponentsInChildren(m_itemList);

            var itemCount = levelManager.m_episodeInfoList.Length;
            if (itemCount != m_itemList.Count)
            {
                Debug.LogError("Episode page is not match");
                return;
            }


            for (var i = 0; i < levelManager.m_episodeInfoList.Length; i++)
            {
                var item = m_itemList[i];
                item.SetEpisodeInfo(levelManager.m_episodeInfoList[i]);
                // item is declared inside the loop, so each listener captures its own page.
                item.m_button.onClick.AddListener(() => { OnEpisodeItemClick(item); });
            }

            UpdatePagination();

            m_pageScroll.ResetPageList();
            m_pageScroll.UpdatePageList();
            m_pageScroll.SetCurrentPage(0, true);
        }

        private void OnEpisodeItemClick(UIEpisodePage episodeItem)
        {
            if (!episodeItem.m_episodeInfo.m_episodeStatus.m_isUnlock)
                return;

            if (m_onPlayerClickEpisodeEvent != null)
                m_onPlayerClickEpisodeEvent(episodeItem.m_episodeInfo.m_episodeName);
        }


        public void HideUI(bool withAnim)
        {
            // Completing the opening fade runs its OnComplete, which sets Openned, so the check
            // below lets the hide go ahead.
            if (m_state == PanelState.Openning) m_canvasGroup.DOKill(true);

            if (m_state != PanelState.Openned)
                return;

            m_state = PanelState.Closing;
            // Input is blocked at once, before the fade-out ends.
            m_canvasGroup.blocksRaycasts = false;
            if (withAnim)
                m_canvasGroup.DOFade(0, 0.25f).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    m_state = PanelState.Closed;
                });
            else
            {
                gameObject.SetActive(false);
                m_state = PanelState.Closed;
            }
        }


        public void ShowUI(int focusedEpisodeName, bool withAnim)
        {
            if (m_state != PanelState.Closed)
                return;

            m_state = PanelState.Openning;

            gameObject.SetActive(true);

            var levelManager = Singleton<Level.LevelManager>.Instance;

            //update status for current level on UI

            for (var i = 0; i < levelManager.m_episodeInfoList.Length; i++)
                m_itemList[i].UpdateEpisodeUI();


            // Episode names are treated as 1-based page numbers: focusing episode 3 selects page
            // index 2.
            m_pageScroll.SetCurrentPage(focusedEpisodeName - 1, true);

            if (withAnim)
            {
                // The fade starts from 0.2 alpha, and raycasts stay blocked until it reaches 1.
                m_canvasGroup.alpha = 0.2f;
                m_canvasGroup.DOFade(1, 0.25f).OnComplete(() =>
                {
                    m_canvasGroup.blocksRaycasts = true;
                    m_state = PanelState.Openned;
                });
            }
            else
            {
                m_state = PanelState.Openned;
                m_canvasGroup.alpha = 1;
                m_canvasGroup.blocksRaycasts = true;
            }
        }

        private void UpdatePagination()
        {
            var maxPagination = m_pageScroll.content.childCount;

            // Clones the first dot until there is one per page, so at least one template child
            // must exist; with 5 pages and 2 dots, 3 clones are added.
            while (m_paginationRectTransform.childCount < maxPagination)
            {
                var newObject = Instantiate(m_paginationRectTransform.GetChild(0).gameObject);
                newObject.transform.SetParent(m_paginationRectTransform, false);
            }

            for (var i = 0; i < m_paginationRectTransform.childCount; i++)
            {
                var child = m_paginationRectTransform.GetChild(i);
                // Dots beyond the page count are hidden, and all toggles are cleared until a
                // page-change event turns one on.
                child.gameObject.SetActive(child.GetSiblingIndex() < maxPagination);
                child.GetComponentInChildren<Toggle>().isOn = false;
            }
        }

        /// <summary>
        ///     Called when paginition page changed
        /// </summary>
        /// <param name="curretPage"></param>
        private void OnCurrentLevelItemPageChanged(PageViewItem curretPage)
        {
            // Ignores a page that has no matching pagination dot.
            if (curretPage == null || m_paginationRectTransform.childCount <= curretPage.m_pageIndex) return;

            for (var i = 0; i < m_paginationRectTransform.childCount; i++)
            {
                var child = m_paginationRectTransform.GetChild(i);
                child.GetComponentInChildren<Toggle>().isOn = curretPage.m_pageIndex == i;
            }

            if (m_onEpisodeSelectionChangeEvent != null)
            {
                var episodeName = curretPage.GetComponent<UIEpisodePage>().m_episodeInfo.m_episodeName;
                m_onEpisodeSelectionChangeEvent(episodeName);
            }
        }
    }
}
