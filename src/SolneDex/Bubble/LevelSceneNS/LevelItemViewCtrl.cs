/*
 * Builds and shows a paged list of one episode's levels. Init must run before ShowUI: it hides the
 * panel, hooks the page-change event and the back button, and sets the state to Closed. ShowUI
 * rebuilds the pages only when the episode differs from the last one shown. It sizes the scroll's
 * pooled page children to the page count, gives each page a level range and matches the pagination
 * dots to the page count. The state moves Closed → Openning → Openned on show and Openned →
 * Closing → Closed on hide, and calls made from any other state are ignored. Level clicks from any
 * page are passed on through m_onLevelItemClickEvent.
 */
using DG.Tweening;
using SolneDex.Bubble.Level;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.LevelSceneNS
{
	/// <summary>
	/// Load data, create ui and control the behaviour of level item view
	/// </summary>
	public class LevelItemViewCtrl : MonoBehaviour
	{
		/// <summary>
		/// Page size, used both for the page count and for each page's level range.
		/// </summary>
		public const int LevelItemPerPage = 20; 

		/// <summary>
		/// ShowUI proceeds only from Closed and HideUI only from Openned, so repeated calls during
		/// a transition do nothing.
		/// </summary>
		public PanelState m_panelState{ get; private set;}
		public event Action<int> m_onLevelItemClickEvent =null;
		public event Action m_onButtonBackClickEvent = null;

		[SerializeField]private PageScrollRect m_pageScroll;
		[SerializeField]UILevelItemPage m_levelPagePrefab;
		Level.LevelManager m_levelManager;
		[SerializeField]CanvasGroup m_canvasGroup;
		RectTransform m_rectTransform;
		[SerializeField]RectTransform m_paginationRectTransform;
		[SerializeField]Button m_buttonBack;
		Vector2 m_defaultPos;
		public float m_animDuration = 0.5f;


		/// <summary>
		/// Episode whose pages are currently built. It is -1 after Init, which matches no episode,
		/// so the first ShowUI always builds pages.
		/// </summary>
		public int m_lastEpisodeName{ get; private set; }
	
		void Awake()
		{
			m_rectTransform = GetComponent<RectTransform>();
			m_levelManager = Singleton<Level.LevelManager>.Instance;
		}
	
		void Start () 
		{
			m_levelManager = Singleton<LevelManager>.Instance;
		}

		public void Init()
		{
			gameObject.SetActive (false);
			m_pageScroll.m_onCurrentPageViewItemChangedEvent+= OnCurrentLevelItemPageChanged;
			m_buttonBack.onClick.AddListener(()=>
			{
				if(m_onButtonBackClickEvent!=null)
					m_onButtonBackClickEvent();
			});
			m_levelPagePrefab.gameObject.SpawnFromPool().Despawn();
			m_panelState =  PanelState.Closed;


			// Resting position; the animated ShowUI starts 1000 units above it and eases back down
			// to it.
			m_defaultPos = m_rectTransform.anchoredPosition;

			// Clones the first pagination child until there are at least five, so the container
			// must already hold one child. UpdatePagination adds more if an episode needs more
			// pages.
			while(m_paginationRectTransform.childCount <5)
			{
				var c = GameObject.Instantiate(m_paginationRectTransform.GetChild(0).gameObject);
				c.transform.SetParent(m_paginationRectTransform,false);
			}

			m_lastEpisodeName = -1;
		}

		/// <summary>
		/// Create LevelItem UI pages for the levels of an episode (each page has LevelItemPerPage items)
		/// </summary>
		/// <param name="episodeName">Episode name.</param>
		private void SetupLevelItemPageForEpisode(int episodeName)
		{
			EpisodeDefinition ed = m_levelManager.GetEpisodeInfo(episodeName).m_episodeDefinition;
			// The end is exclusive. For example, start 1 and end 46 give 45 levels, 45 / 20.0 =
			// 2.25, rounded up to 3 pages. Float division is needed because integer division would
			// drop the last partial page.
			int levelCount = ed.m_levelNameEnd - ed.m_levelNameStart;
			float levelItemPerPage = LevelItemPerPage;
			int pageCount = Mathf.CeilToInt (levelCount / levelItemPerPage);
			// Pages are added or returned to the pool from the end until the content has exactly
			// pageCount children.
			while(m_pageScroll.content.childCount < pageCount)
			{
				m_levelPagePrefab.gameObject.SpawnFromPool(m_pageScroll.content, false);
			}
			while(m_pageScroll.content.childCount > pageCount)
			{
				Transform child = m_pageScroll.content.transform.GetChild(m_pageScroll.content.transform.childCount - 1);
				child.gameObject.Despawn();
			}
			for (int i =0; i < pageCount;i++) 
			{
				UILevelItemPage page = m_pageScroll.content.transform.GetChild (i).GetComponent<UILevelItemPage> ();
				// Page i covers [start + 20i, start + 20i + 20), with the end clamped to the
				// episode end. In the example above, page 2 covers 41 up to but not including 46.
				int eachPageItemFrom = i * LevelItemPerPage + ed.m_levelNameStart;
				int eachPageItemTo = eachPageItemFrom + LevelItemPerPage;
				eachPageItemTo = Mathf.Clamp (eachPageItemTo , 0,ed.m_levelNameEnd);

				FillPageWithData(page,episodeName,eachPageItemFrom,eachPageItemTo);
				page.gameObject.SetActive(true);
				// Unsubscribing before subscribing keeps one handler per page when a pooled page
				// is reused for another episode.
				page.m_onLevelItemClickEvent -= OnLevelItemClick;
				page.m_onLevelItemClickEvent+= OnLevelItemClick;
			}
			// Runs after the pages exist, because it reads the content's child count.
			UpdatePagination();

		}

		private void OnLevelItemClick(int levelName)
		{
			if(m_onLevelItemClickEvent!=null)
				m_onLevelItemClickEvent(levelName);
		}

		/// <summary>
		/// Fill the page with the levels from levelNameStart to levelNameEnd
		/// </summary>
		private void FillPageWithData(UILevelItemPage page , int episodeName ,int levelNameStart, int levelNameEnd)
		{
			page.Init(episodeName,levelNameStart, levelNameEnd);
			page.UpdateLevelItemUI();
		}

		public void HideUI()
		{
			if(m_panelState != PanelState.Openned )
				return;
			
			m_panelState = PanelState.Closing;
			m_canvasGroup.blocksRaycasts = false;
			// There is no close animation; Closing lasts only until OnClosed deactivates the
			// panel.
			OnClosed();
		}

		private void OnClosed()
		{
			gameObject.SetActive(false);
			m_panelState = PanelState.Closed;
		}

		private void OnOpenned()
		{
			m_canvasGroup.blocksRaycasts =true;
			m_panelState = PanelState.Openned;
		}

		private UILevelItemPage GetPageFromLevelName(int levelName)
		{
			// Returns the page whose [start, end) range contains levelName, or null when no page
			// does.
			foreach(PageViewItem item in m_pageScroll.m_pageViewItemList)
			{
				var page = item.GetComponent<UILevelItemPage>();
				if (levelName >= page.m_levelNameStart && levelName < page.m_levelNameEnd)
				{
					return page;
				}
			}
			return null;
		}

		public void ShowUI(int episodeName, int focusLevelName , bool withAnim)
		{
			if(m_panelState != PanelState.Closed)
				return;
			m_panelState = PanelState.Openning;
			// Reopening the same episode keeps the existing pages and the current scroll page.
			if(episodeName != m_lastEpisodeName)
			{
				SetupLevelItemPageForEpisode(episodeName);
				m_lastEpisodeName = episodeName ;
		
				// The scroll's page list is reset and rebuilt so it picks up the pages that were
				// just set up.
				m_pageScroll.ResetPageList();
				m_pageScroll.UpdatePageList();

				// -1 means no level to focus. Any other value must lie within this episode's
				// pages, because the found page is used without a null check.
				if(focusLevelName!= -1 )
				{
					UILevelItemPage page = GetPageFromLevelName(focusLevelName);
					m_pageScroll.SetCurrentPage(page.m_pageItem.m_pageIndex,true);
				}

				// Called directly so the pagination toggles match the current page right after the
				// rebuild.
				OnCurrentLevelItemPageChanged(m_pageScroll.m_currentPageViewItem);
			}
			gameObject.SetActive(true);
			// reset position to prevendt overlapse
			LayoutRebuilder.MarkLayoutForRebuild(m_pageScroll.GetComponent<RectTransform>());
			// Alpha fades from 0.5 to 1 over 0.25 s while the panel slides in over m_animDuration.
			// Raycasts stay blocked and the state stays Openning until the fade completes.
			if(withAnim)
			{
				m_canvasGroup.alpha = 0.5f;

				m_canvasGroup.blocksRaycasts = false;
				m_canvasGroup.DOFade(1f,0.25f).OnComplete(()=>{
					OnOpenned();
				});

				m_rectTransform.anchoredPosition = m_defaultPos+new Vector2(0,1000);
				m_rectTransform.DOAnchorPosY(m_defaultPos.y,m_animDuration, false).SetEase(Ease.OutBack);

				UILevelItemPage page = m_pageScroll.m_currentPageViewItem.GetComponent<UILevelItemPage>();
				page.PlayAnim();
			}
			else
			{
				// Without animation the panel snaps into place and opens at once.
				m_rectTransform.anchoredPosition = m_defaultPos;
				OnOpenned();
			}

		}
			

		private void UpdatePagination()
		{
			int pageCount = m_pageScroll.content.childCount;
			// Surplus dots are deactivated rather than destroyed. All toggles are switched off
			// here, and OnCurrentLevelItemPageChanged turns on the current one.
			while(m_paginationRectTransform.childCount <pageCount)
			{
				var c = GameObject.Instantiate(m_paginationRectTransform.GetChild(0).gameObject);
				c.transform.SetParent(m_paginationRectTransform,false);
			}
			for(int i =0 ; i < m_paginationRectTransform.childCount; i++)
			{
				Transform child = m_paginationRectTransform.GetChild(i);
				child.gameObject.SetActive(child.GetSiblingIndex()<pageCount);
				child.GetComponentInChildren<Toggle>().isOn = false;
			}
		}

		private void OnCurrentLevelItemPageChanged(PageViewItem curretPage)
		{
			if(curretPage == null)
				return;
			
			// A page index with no matching dot is ignored.
			if( m_paginationRectTransform.childCount <= curretPage.m_pageIndex )
			{
				return;
			}
			
			for(int i =0 ; i < m_paginationRectTransform.childCount; i++)
			{
				Transform child = m_paginationRectTransform.GetChild(i);
				child.GetComponentInChildren<Toggle>().isOn = false;
			}
			m_paginationRectTransform.GetChild(curretPage.m_pageIndex).GetComponent<Toggle>().isOn = true;
		}
	}
}
