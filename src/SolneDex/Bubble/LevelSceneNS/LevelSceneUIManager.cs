/*
 * Runs the level-selection scene's UI. Awake moves the scene's canvas under the shared UI
 * container and wires the episode list and the level list, so choosing an episode swaps to its
 * level pages and back returns to the episodes. A level click from the level list or the map opens
 * a start-game popup, and its play button checks hearts before starting the level. SetupCoroutine
 * caches the top bar, which later calls such as OnEpisodeSelectionChanged, OpenScreenCoroutine and
 * CloseUI use. ShowUICoroutine places and focuses the map character, unlocks the next level after
 * a win and shows item-unlock popups. Escape goes to the popups first, then the slider bar, then
 * the main menu.
 */
using DG.Tweening;
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.Social;
using SolneDex.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace SolneDex.Bubble.LevelSceneNS
{
	public class LevelSceneUIManager : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer m_backgroundSpriteRenderer;
		public RectTransform m_uiRootTransform;

		private UITopBar m_topBar;
		[SerializeField] private GameObject m_canvasLockGameobject;
		[SerializeField] private GameObjectEnabler m_inputEnabler;
		private LevelGame m_levelGame;
		[SerializeField] private UISliderBarCtrl m_sliderBarCtrl;
		[SerializeField] private EpisodeViewCtrl m_episodeViewCtrl;
		[SerializeField] private LevelItemViewCtrl m_levelItemViewCtrl;

		private MapEpisodeManager m_mapEpisodeManager;
		private MapCharacter m_mapCharacter;
		private MapScroller m_mapScroller;

		void Awake()
		{
			MoveCanvasUnderUI();
			m_levelGame = this.FindObjectOfTypeInCache<LevelGame>();

			m_episodeViewCtrl.Init();
			m_episodeViewCtrl.m_onPlayerClickEpisodeEvent += OnEpisodeClick;
			// Init sets the level list to Closed, which its ShowUI requires.
			m_levelItemViewCtrl.Init();
			m_levelItemViewCtrl.m_onLevelItemClickEvent += OnLevelItemClick;
			m_levelItemViewCtrl.m_onButtonBackClickEvent += OnLevelItemViewBack;
			LevelManager lm = LevelManager.Instance;
			// Opens the episode list on the episode holding the last unlocked level, without
			// animation.
			m_episodeViewCtrl.ShowUI(lm.GetlevelInfo(lm.m_lastUnlockLevelName).m_definition.m_episodeName, false);
			// The top bar is known from the scene's setup on, so the episode pages report to it from then.
			m_episodeViewCtrl.m_onEpisodeSelectionChangeEvent += OnEpisodeSelectionChanged;
		}

		void Start () 
		{
			// ShowUICoroutine toggles the lock canvas through m_inputEnabler: it is enabled at
			// once and disabled after 0.5 s.
			m_canvasLockGameobject.GetComponent<Canvas>().sortingLayerName = "UI";
			m_inputEnabler.m_targetGameObject = m_canvasLockGameobject;

			m_mapEpisodeManager = this.FindObjectOfTypeInCache<MapEpisodeManager>();
			// Level clicks on the map go to the same handler as clicks in the level list.
			m_mapEpisodeManager.m_onLevelItemClickEvent += OnLevelItemClick;

			m_mapCharacter = this.FindObjectOfTypeInCache<MapCharacter>();
			m_mapScroller = this.FindObjectOfTypeInCache<MapScroller>();
		}

		private void OnEpisodeClick(int episodeName)
		{
			m_episodeViewCtrl.HideUI(false);
			// -1 asks the level list to focus no particular level.
			m_levelItemViewCtrl.ShowUI(episodeName, -1, true);
		}

		private void OnLevelItemViewBack()
		{
			m_levelItemViewCtrl.HideUI();
			// Reopens the episode list on the episode whose levels were just shown.
			m_episodeViewCtrl.ShowUI(m_levelItemViewCtrl.m_lastEpisodeName, false);
		}

		void Update()
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				OnBackKeyPressed();
			}
		}

		private void OnBackKeyPressed()
		{
			// The popup stack gets the back key first; true means a popup consumed it.
			bool result = UIManager.Instance.BackKeyPressed();
			if(result== true)
				return;
			
			// An open slider is closed instead of leaving the scene.
			if(m_sliderBarCtrl != null && m_sliderBarCtrl.gameObject.activeInHierarchy  && m_sliderBarCtrl.m_state == PanelState.Openned)
			{
				m_sliderBarCtrl.CloseSlider(true);
				return;
			}
			GoBackToMenuScene();
		}

		IEnumerator ShowMenuScene(float delay)
		{
			CachedMonoBehavior<SceneManager>.Instance.LoadScene(SceneInfo.Type.MainMenu, null, delay);
			yield break;
		}

		public void GoBackToMenuScene()
		{
			SceneManager sceneManager = CachedMonoBehavior<SceneManager>.Instance;

			// Ignored during a scene transition, so repeated back presses don't start a second
			// load.
			if (sceneManager.IsInSceneTransition)
				return;


			StartCoroutine(ShowMenuScene(0.5f));
		}

		public bool IsBackgroundLoaded()
		{
			return m_backgroundSpriteRenderer.sprite!=null;
		}

		public IEnumerator LoadBackground()
		{
       		
			// Loads LevelScene/Bg.jpg from the streaming assets path. On failure it logs an error
			// and leaves the sprite unset, so IsBackgroundLoaded stays false.
			string path = GameUtil.GetStreamAssetFullPath("LevelScene","Bg.jpg");
        	
			WWW www = new WWW(path);
			
			yield return www;

			Texture2D tex = www.texture;
			// The texture is taken before the request is disposed.
			www.Dispose();
			if(tex == null)
			{
				Debug.LogError("Load background fail");
				yield break;
			}
			// The pivot is centred, so SetupBackground can centre the sprite by placing it at the
			// origin.
			Sprite  sprite = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),new Vector2(0.5f,0.5f));

			m_backgroundSpriteRenderer.sprite =sprite;
          
			SetupBackground();
        
		}

		private void SetupBackground()
		{
			//scale the background so that it capable of filling background

			Sprite  sprite = m_backgroundSpriteRenderer.sprite;
			Bounds b = sprite.bounds;

			float oldZ = m_backgroundSpriteRenderer.gameObject.transform.localPosition.z;
			Vector3 pos = new Vector3(0,0,oldZ);
			Camera camera = UIManager.Instance.m_UICamera;

			// For an orthographic camera, orthographicSize is half the view height.
			float screenHeight = camera.orthographicSize*2;
			float screenWidth = camera.orthographicSize* camera.aspect *2;

		
			float scaleX = screenWidth/ b.size.x;
			float scaleY = screenHeight/ b.size.y;
			// The larger ratio makes the sprite cover the whole view and crop the other axis. For
			// example, a 10 x 5.6 view over a 20 x 10 sprite gives scaleX 0.5 and scaleY 0.56, so
			// the scale is 0.56 and the width becomes 11.2.
			float scale = Mathf.Max(scaleX,scaleY);
			m_backgroundSpriteRenderer.gameObject.transform.localPosition = pos;
			m_backgroundSpriteRenderer.gameObject.transform.localScale = new Vector3(scale,scale, 1);
		}



		private void MoveCanvasUnderUI()
		{
			// Removes the canvas scaler and stretches the root to fill the shared container with
			// zero offsets. It is placed as the first sibling, so it draws before the container's
			// other children.
			var canvasScaler = m_uiRootTransform.GetComponent<UnityEngine.UI.CanvasScaler>();
			Destroy(canvasScaler);
			m_uiRootTransform.SetParent(UIManager.Instance.m_UIContainerTr, false);
			m_uiRootTransform.anchorMin = Vector2.zero ;
			m_uiRootTransform.anchorMax = Vector2.one;
			m_uiRootTransform.anchoredPosition = Vector2.zero;
			m_uiRootTransform.sizeDelta = Vector2.zero;
			m_uiRootTransform.localScale = Vector3.one;
			m_uiRootTransform.SetAsFirstSibling();
		}

		public  IEnumerator SetupCoroutine()
		{
			// Caches the top bar for later calls and hides it.
			m_topBar = this.FindObjectOfTypeInCache<UITopBar>();
			m_topBar.Hide(true);
			yield break;
		}

		public void OnLevelSceneQuit()
		{
			// The UI root was moved under the shared container, so it is destroyed explicitly when
			// the scene quits.
			Destroy(m_uiRootTransform.gameObject);
		}

		private void OnLevelItemClick(int levelName)
		{
			// Each click pushes a new StartGame popup and subscribes to its play event.
			var popup = UIManager.Instance.PushPopup(UIPopupNameType.StartGame,false,false).GetComponent<UIStartGamePopup>();
			popup.Init(levelName);
			popup.m_onPlayButtonClickEvent += OnStartGamePlayButtonClick;
		}
		 
		private void OnStartGamePlayButtonClick(UIStartGamePopup popup)
		{
			int heartCount = HeartManager.Instance.GetHeartCount();
			bool giftBoxAvailabled = AdvertisementManager.Instance.IsGiftboxAvailabled();
			// With no hearts the level never starts. If the gift box is available, one heart is
			// added and the RecoverHeart popup is shown; otherwise the NoneLifeHint popup is
			// shown.
			if(heartCount <=0)
			{
				if(giftBoxAvailabled)
				{
					HeartManager.Instance.AddHeartIsLimit(1);
					UIManager.Instance.PushPopup(UIPopupNameType.RecoverHeart,false,false).GetComponent<UISupplementLifePopup>();
				}
				else
				{
					UIManager.Instance.PushPopup(UIPopupNameType.NoneLifeHint,false,false);
				}
	
				return ;
			}
			else
			{	
				// Settings are read before the boosters are collected. The top bar and the popup
				// are then hidden before the level starts.
				GamPlaySettings setting = popup.m_gamePlaySettings;
				popup.CollectPreGameBooster();
				this.FindObjectOfTypeInCache<UITopBar>().Hide(true);
				UIManager.Instance.HidePopup(UIPopupNameType.StartGame,true);
				m_levelGame.OnPlayerWantPlayLevelWithSettings(setting);
			}
		}

		private void OnEpisodeSelectionChanged(int episodeName)
		{
			m_topBar.SetWorldName(episodeName);
		}

		/// <summary>
		/// Get last played level status including level name and the win/lose status
		/// </summary>
		/// <returns><c>true</c>, if last play level status was gotten, <c>false</c> otherwise.</returns>
		/// <param name="isWin">If set to <c>true</c> is win.</param>
		/// <param name="lastPlayLevel">Played level name.</param>
		private bool GetLastPlayLevelStatus(out bool isWin, out int lastPlayLevel)
		{
			isWin = false;
			lastPlayLevel = -1;
			// A result carried over from gameplay takes priority. Otherwise a saved
			// "PlayWinLevelName" counts as a win. If no level is found, or the stored level is -1,
			// the method returns false with isWin false.
			if(m_levelGame.m_sceneSetting != null && m_levelGame.m_sceneSetting.m_isFromGamePlay )
			{
				lastPlayLevel =m_levelGame.m_sceneSetting.m_levelName;	
				if(m_levelGame.m_sceneSetting.m_resultType == GameResultType.Win)
				{
					isWin =true;
				}
			}
			else if (PlayerPrefs.HasKey("PlayWinLevelName") )
			{
				lastPlayLevel = PlayerPrefs.GetInt("PlayWinLevelName",-1);
				isWin =true;
			}
			if(lastPlayLevel ==-1)
			{
				isWin = false;
				return false;
			}
			return true;
		}

		private void OpenScreenWithDelay(float delay)
		{
			StartCoroutine(OpenScreenCoroutine(delay));
		}

		IEnumerator OpenScreenCoroutine(float delay)
		{
			// After the delay it shows the top bar, removes the loading UI and starts the level
			// music.
			yield return new WaitForSeconds(delay);
			m_topBar.Show();
			LoadingUIManager.Instance.RemoveLoadingUI();
			AudioManager.Instance.PlayMusic(MusicType.Level);
		}

		public void FocusLevelNameInMap(int levelName)
		{
			// The level is clamped to 1..last level. The scroll position is the level's height in
			// map content minus a third of the view height, divided by the scrollable range. For
			// example, y 900, view 600 and map 3000 give (900 - 200) / 2400 ≈ 0.29, clamped to
			// 0..1.
			levelName = Mathf.Clamp(levelName, 1, LevelManager.Instance.GetLastLevelName());
			MapLevelItem mapItem = m_mapEpisodeManager.GetMapLevelItem(levelName);
			Vector3 levelItemWorldPos = mapItem.m_cacheTr.position;
			Vector3 levelItemPosInGrid = m_mapScroller.m_mapContent.m_cacheTr.InverseTransformPoint(levelItemWorldPos);
			float focusHVPos = (levelItemPosInGrid.y - (m_mapScroller.m_viewBounds.size.y)/3f)/(m_mapScroller.m_mapContent.m_mapHeight - m_mapScroller.m_viewBounds.size.y);
			focusHVPos = Mathf.Clamp01(focusHVPos);
			m_mapScroller.verticalNormalizedPosition = focusHVPos;
		}


		public IEnumerator ShowUICoroutine()
		{

			// Enabled at once for the entry sequence and disabled again after 0.5 s below.
			m_inputEnabler.EnableWithDelay(0.0f);
			var topbar = this.FindObjectOfTypeInCache<UITopBar>();
			topbar.Hide(true);

			yield return null;

			bool lastIsWin = false;
			int lastPlayLevel = -1;
	
			bool hasLastPlay = GetLastPlayLevelStatus(out lastIsWin,out lastPlayLevel);
			LevelManager lm = LevelManager.Instance;
			// Without a last play, the last unlocked level is used as a loss, so hasLastPlay is
			// true from here on.
			if(!hasLastPlay)
			{
				lastPlayLevel = lm.m_lastUnlockLevelName;
				lastIsWin = false;
				hasLastPlay = true;
			}

			m_mapCharacter.SpawnCharacterAt(lastPlayLevel);
			FocusLevelNameInMap(lastPlayLevel);

			int focusedLevelName = -1;
			int levelToUnlock = -1;
			int episodeToUnlock = -1;
			// After a win, the next level (clamped to the last level) is scheduled for unlock if
			// it is still locked, together with its episode if that is locked too. An already
			// unlocked next level is only focused. Without a win, the level just played is
			// focused, or failing that the last unlocked level.
			if(hasLastPlay && lastIsWin )
			{
				int nextLevelName = lastPlayLevel +1;
				nextLevelName = Mathf.Clamp(nextLevelName,0,lm.GetLastLevelName());
				LevelItemInfo li = lm.GetlevelInfo(nextLevelName);
				if(li != null && li.m_status.m_isUnlocked == false )
				{
					levelToUnlock = nextLevelName;

					if(lm.GetEpisodeInfo(li.m_definition.m_episodeName).m_episodeStatus.m_isUnlock == false)
					{
						episodeToUnlock = li.m_definition.m_episodeName;
					}
				}
				else
				{
					focusedLevelName = nextLevelName;
				}
			}
			else if(m_levelGame.m_sceneSetting != null &&  m_levelGame.m_sceneSetting.m_isFromGamePlay)
			{
				focusedLevelName = m_levelGame.m_sceneSetting.m_levelName;
			}
			else
			{
				focusedLevelName = lm.m_lastUnlockLevelName;
			}

			bool showFbLogin = false;

			// The map UI is built and the screen opened before the 0.5 s wait that precedes any
			// unlock.
			m_mapEpisodeManager.CreateUIForAllLevel();
			OpenScreenWithDelay(0.0f);
			m_inputEnabler.DisableWithDelay(0.5f);

			yield return new WaitForSeconds(0.5f);
			// The saved win is consumed here, so a later entry does not replay it.
			PlayerPrefs.DeleteKey("PlayWinLevelName");

			if(levelToUnlock!= -1)
			{
				if(episodeToUnlock !=-1)
				{
					EpisodeInfo episodeInfo = lm.GetEpisodeInfo(episodeToUnlock);
					// Only episodes with no coin or time cost are unlocked here. Any other episode
					// logs an error and stays locked, which also skips the level unlock below.
					if(episodeInfo.m_episodeDefinition.m_coinToUnlock != 0 ||episodeInfo.m_episodeDefinition.m_timeToUnlock != 0)
					{
						Debug.LogError("Not Support");
					}
					else
					{
						lm.UnLockEpisode(episodeToUnlock,0,0);
					}
				}

				LevelItemInfo li = lm.GetlevelInfo(levelToUnlock);
				EpisodeInfo ei = lm.GetEpisodeInfo(li.m_definition.m_episodeName);

				if(ei.m_episodeStatus.m_isUnlock == true)
				{
					// The level is unlocked and reported to ranking and analytics. The character
					// then walks to it, and the coroutine waits for the move to finish before
					// refreshing that map item.
					lm.UnLockLevel(levelToUnlock,0);
					GameRankManager.Instance.PushTotalLevel(levelToUnlock);
					GameAnalyticsManager analMsg = GameAnalyticsManager.Instance;
					analMsg.SetPlayerMaxLevel(levelToUnlock);
					m_mapCharacter.MoveCharacterToLevel(levelToUnlock,false);

					while(m_mapCharacter.m_isMoving)
					{
						yield return null;
					}

					m_mapEpisodeManager.UpdateUIForLevel(levelToUnlock);	
				}

				// Focus moves to the last unlocked level whether or not the unlock happened.
				focusedLevelName = lm.m_lastUnlockLevelName;
			}

			bool playFocusLevel = false;
			if(focusedLevelName!= -1 )
			{
				// Focus is kept only when both the level and its episode are unlocked; otherwise
				// it is reset to -1.
				LevelItemInfo li = lm.GetlevelInfo(focusedLevelName);
				focusedLevelName = -1;
				if(li != null && li.m_status.m_isUnlocked)
				{
					int episodeName = li.m_definition.m_episodeName;
					EpisodeInfo episodeInfo = lm.GetEpisodeInfo(episodeName);
					if(episodeInfo.m_episodeStatus.m_isUnlock)
					{
						focusedLevelName = li.m_levelName;
						// The start popup opens on its own only for a never-won level reached from
						// gameplay that was not quit from the menu.
						if(li.m_status.m_winCount == 0  && m_levelGame.m_sceneSetting != null  && m_levelGame.m_sceneSetting.m_isFromGamePlay && m_levelGame.m_sceneSetting.m_isQuitFromMenu == false )
						{
							playFocusLevel = true;
						}
					}
				}
			}

			if(showFbLogin)
			{
				UIPopup popup = UIManager.Instance.PushPopup(UIPopupNameType.FacebookLogin,false,false);
				while(popup.gameObject.activeSelf)
				{
					yield return null;
				}
			}

			// Items returned for the last unlocked level are unlocked and announced one popup at a
			// time, each waited on until it closes.
			IEnumerable<GameItemInfo.Item> allLockedItems =  GameItemUtil.GetLockedItemListByLevel(LevelManager.Instance.m_lastUnlockLevelName);
			foreach(GameItemInfo.Item item in allLockedItems)
			{
				Player.Instance.UnlockItem(item.m_name);
				var popup = UIManager.Instance.PushPopup(UIPopupNameType.UnlockItem,false, false).GetComponent<UIUnlockItemPopup>();
				popup.SetItemType(item.m_name);
				while(popup.gameObject.activeSelf)
				{
					yield return null;
				}
			}

			// Runs only after every unlock popup has closed.
			if (playFocusLevel && focusedLevelName != -1)
			{
				OnLevelItemClick(focusedLevelName);
			}

			
		}


		public void CloseUI()
		{
			m_topBar.Hide(true);
		}
	}

}
