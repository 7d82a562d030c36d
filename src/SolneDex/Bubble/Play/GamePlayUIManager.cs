/*
 * Lays out and drives the in-game screen of a bubble level. It sizes the orthographic game camera
 * and game frame, has the collector, shooter and gadget region lay themselves out, derives the
 * play area and the world position of the UI target, and keeps the score and progress bar in step
 * with game events. Init must run before a game starts or a layout runs, because it stores the
 * cameras and finds the managers the other methods read. StartLayout runs the layout as a
 * coroutine guarded by m_isLayouting and switches autorotation back on when it ends. The pause
 * button opens a popup whose quit and retry handlers chain into surrender and start-game popups,
 * and it paces game ads with a pause counter.
 */
using System;
using System.Collections;
using DG.Tweening;
using SolneDex;
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.Play.Logic;
using SolneDex.Bubble.Widget;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
  public sealed class GamePlayUIManager : MonoBehaviour
  {
    /// <summary>
    /// Both aspect bounds are 9:16, so the clamp in InitGameCamera fixes the design aspect at
    /// 0.5625 whatever the camera's aspect is.
    /// </summary>
    private readonly float m_maxAspect = 9f / 16f;
    private readonly float m_minAspect = 9f / 16f;
    /// <summary>
    /// True when the screen is not wider than it is tall, so a square screen counts as portrait.
    /// DetectScreenOrientation compares against this value to spot a rotation.
    /// </summary>
    private bool m_lastOrientationPort;
    [SerializeField] private UIInGameTopBar _topBar;
    private float m_designAspect;
    /// <summary>
    /// OnPauseButtonClick resets this to -1 on an ad pause and increments it after every pause.
    /// </summary>
    private int m_pauseAdsCount;
    /// <summary>
    /// Holds the pending delayed second ad, so that a later ad pause can stop it before starting
    /// another.
    /// </summary>
    private Coroutine m_coroutine;
    /// <summary>
    /// In world units; it is taken off the 10.8-unit design height when the screen is wider than it
    /// is tall.
    /// </summary>
    public float topBarHeight = 0.2f;
    public float bottomBarHeight = 0.3f;
    [SerializeField] private Canvas _canvas;
    [SerializeField] private VfxGetStar m_getStarEffectPrefab;
    /// <summary>
    /// Set once in Start. It is true only if landscape autorotation was allowed and the device has
    /// an accelerometer, and it decides whether a finished layout re-enables landscape rotation.
    /// </summary>
    private bool hasLandOrientation;
    /// <summary>
    /// Design region in world space from which the play area is derived; set by InitGameCamera.
    /// </summary>
    public Rect m_gameFrame { get; private set; }
    public bool m_isLayouting { get; private set; }

    public UIInGameTopBar m_topBar => _topBar;
    public UIScore m_uiScore => m_topBar.m_labelScore;
    public UIProgressBar m_uiProgressBar => m_topBar.m_progressBar;
    public UIGameTarget m_uiTarget => m_topBar.m_UItarget;
    public int m_bubbleCountDefault { get; private set; }

    public Vector3 m_targetPosition { get; private set; }
    public Camera m_uiCamera { get; private set; }
    public Canvas m_uiCanvas => _canvas;
    public Camera m_gameCamera { get; private set; }
    public Rect m_gameCameraRect { get; private set; }

    public BubbleScoreManager m_scoreManager { get; private set; }
    public GameLevel m_gameLevel { get; private set; }
    public BubbleTracker m_bubbleTracker { get; private set; }
    public BubbleShooterManager m_shooterManager { get; private set; }
    public GameFactory m_bubbleFactory { get; private set; }
    public GameEnv m_gameEnv { get; private set; }
    /// <summary>
    /// Number of completed layouts; gizmos are drawn only after the first one.
    /// </summary>
    public int m_layoutCount { get; private set; }

    private void Start()
    {
      if (Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight)
        if (SystemInfo.supportsAccelerometer)
          hasLandOrientation = true;
        else
          hasLandOrientation = false;
      else
        hasLandOrientation = false;

      if (UnityEngine.Screen.width > UnityEngine.Screen.height)
        this.m_lastOrientationPort = false;
      else
        this.m_lastOrientationPort = true;
      // OnDestroy removes these same handlers, so a destroyed manager gets no further game-start
      // or queue-count callbacks.
      CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
      GameEvent.m_onTurretQueueCountChangeEvent += OnTurretQueueCountChange;
    }

    private void OnDestroy()
    {
      CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
      GameEvent.m_onTurretQueueCountChangeEvent -= OnTurretQueueCountChange;
    }

    private void OnGameStart(OnGameStartEvent e)
    {
      m_uiProgressBar.ResetProgress();
      m_uiScore.SetScore(0, true);
      // Records the stock bubble count at game start. This needs Init to have found the bubble
      // tracker first.
      m_bubbleCountDefault = m_bubbleTracker.m_stockBubbleCount;
      SetScoreTarget();
    }

    /// <summary>
    /// Sets the progress bar's maximum to the level's queue value and the three star thresholds
    /// from starLevel, which therefore needs at least three entries. Every star starts lit and
    /// reached; the star state event later switches each star's image on or off.
    /// </summary>
    private void SetScoreTarget()
    {
      PlaySceneSettings settings = this.FindObjectOfTypeInCache<PlaySceneSettings>();
      m_uiProgressBar.m_maxValue = settings.levelDefinition.queue;

      m_uiProgressBar.SetStarValue(2, settings.levelDefinition.starLevel[2]);
      m_uiProgressBar.SetStarValue(1, settings.levelDefinition.starLevel[1]);
      m_uiProgressBar.SetStarValue(0, settings.levelDefinition.starLevel[0]);

      m_uiProgressBar.starsList[0].SetStarImageOn(true);
      m_uiProgressBar.starsList[0].SetReached(true);
      m_uiProgressBar.starsList[1].SetStarImageOn(true);
      m_uiProgressBar.starsList[1].SetReached(true);
      m_uiProgressBar.starsList[2].SetStarImageOn(true);
      m_uiProgressBar.starsList[2].SetReached(true);

      // Removing the handler before adding it keeps a single subscription when a later game start
      // runs this again.
      m_uiProgressBar.OnStarStateChangedEvent -= OnProgressStarChange;
      m_uiProgressBar.OnStarStateChangedEvent += OnProgressStarChange;
      m_uiProgressBar.RequestUpdate();
    }

    private void OnProgressStarChange(StarProgressBarStar star, bool state)
    {
      star.SetStarImageOn(state);
    }

    /// <summary>
    /// Polls the screen once per frame for as long as the coroutine runs.
    /// </summary>
    private IEnumerator _CheckScreenRotation()
    {
      while (true)
      {
        yield return null;
        DetectScreenOrientation();
      }
    }

    private void DetectScreenOrientation()
    {
      bool isPort;


      if (Screen.width > Screen.height)
        isPort = false;
      else
        isPort = true;


      // On a flip between portrait and landscape, a new layout starts and all autorotation is
      // switched off. This keeps the screen from turning again before _startLayout switches
      // rotation back on.
      if (isPort != m_lastOrientationPort)
      {
        m_lastOrientationPort = isPort;
        StartLayout();
        UnityEngine.Screen.autorotateToPortrait = false;
        UnityEngine.Screen.autorotateToPortraitUpsideDown = false;
        UnityEngine.Screen.autorotateToLandscapeLeft = false;
        UnityEngine.Screen.autorotateToLandscapeRight = false;
      }
    }

    public void StartLayout()
    {
      // A second call while a layout is in progress is logged and ignored; _startLayout clears the
      // flag when it finishes.
      if (m_isLayouting)
      {
        Debug.LogError("layout is running");
        return;
      }

      DebugUtils.Log("start layout");
      m_isLayouting = true;
      this.StartCoroutine(_startLayout());
    }

    private void LayoutBackground()
    {
      CurrentEventManager.Publish(new OnSetupGamePlayBackgroundEvent()
      {
        region = m_gameCameraRect
      });
    }

    private void LayoutGadageRegion()
    {
      CurrentEventManager.Publish<OnSetupGadageRegionEvent>();
    }

    private void RebuiltUiCanvas()
    {
      LayoutRebuilder.MarkLayoutForRebuild(this.m_uiCanvas.GetComponent<RectTransform>());
    }

    private void LayoutBucket()
    {
      var collector = this.FindObjectOfTypeInCache<BaseBubbleCollectorManager>();
      if (collector != null)
        collector.LayoutCollector();
    }

    private void LayoutShooter()
    {
      m_shooterManager.DoLayout();
    }

    private void UpdatePlayArea()
    {
      // Once the level holds a play area with a positive width, later layouts keep that area
      // unchanged.
      if (m_gameLevel.m_playArea.width > 0)
        return;

      // The area spans from the top of the turret's world bounds to the top of the game frame, at
      // the frame's full width. Its xMin and xMax work out to the frame's own edges.
      Rect rect = new Rect();
      Bounds bound = m_shooterManager.m_bubbleTurret.GetWorldBounds();
      rect.yMin = bound.max.y;
      rect.yMax = m_gameFrame.yMax;
      float width = m_gameFrame.width;
      rect.xMin = m_gameFrame.center.x - width / 2;
      rect.xMax = m_gameFrame.center.x + width / 2;

      m_gameLevel.UpdatePlayArea(ref rect);
    }

    private void UpdateOrthoCameraBounds()
    {
      // With orthographicSize 5.4 and aspect 0.5625, the view is 10.8 by 6.075 units, and the rect
      // is that size centred on the camera's x and y.
      float orthoHeight = m_gameCamera.orthographicSize * 2;
      float orthoWidth = orthoHeight * m_gameCamera.aspect;
      m_gameCameraRect = new Rect(
        (new Vector2(-orthoWidth, -orthoHeight)) / 2f + new Vector2(m_gameCamera.transform.position.x, m_gameCamera.transform.position.y),
        new Vector2(orthoWidth, orthoHeight));
    }

    private void InitGameCamera()
    {
      // The camera is recentred at x = y = 0 on its own z. A screen not wider than tall gets
      // orthographicSize 5.4 and shows the full 10.8 units; a wider one gets (10.8 - topBarHeight)
      // / 2, which is 5.3 with the default 0.2. The frame is 10.8 * 0.5625 = 6.075 wide, starting
      // at x = -3.0375, and rises from y = -5.4 by 10.8 - topBarHeight.
      float aspect = m_gameCamera.aspect;
      m_designAspect = Mathf.Clamp(aspect, m_minAspect, m_maxAspect);
      float screenAspect = (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
      bool isIPhoneX = screenAspect <= 1f;
      float orthoHeight = 10.8f - topBarHeight;
      float orthoWidth = 10.8f * m_designAspect;
      float lastZ = m_gameCamera.transform.localPosition.z;
      m_gameCamera.transform.localPosition = new Vector3(0, 0, lastZ);
      if (isIPhoneX)
      {
        m_gameCamera.orthographicSize = 5.4f;
      }
      else
      {
        m_gameCamera.orthographicSize = orthoHeight / 2;
      }

      m_gameFrame = new Rect(-orthoWidth / 2, -5.4f, orthoWidth, orthoHeight);
      UpdateOrthoCameraBounds();
    }

    private void SetupTargetPosition()
    {
      // Maps the UI target through the UI camera's viewport into the game camera's world, then
      // flattens it to z = 0 to give m_targetPosition.
      var pos = m_uiTarget.GetTargetPosition();

      pos = m_uiCamera.WorldToViewportPoint(pos);
      m_targetPosition = m_gameCamera.ViewportToWorldPoint(pos);
      m_targetPosition = new Vector3(m_targetPosition.x, m_targetPosition.y, 0);
    }

    private IEnumerator _startLayout()
    {
      // The camera goes first because LayoutBackground reads m_gameCameraRect and UpdatePlayArea
      // reads m_gameFrame.
      InitGameCamera();
      LayoutBackground();
      RebuiltUiCanvas();
      // Waits one frame after the canvas is marked for rebuild, so the rebuilt UI is in place
      // before the shooter layout and the UI target position are read.
      yield return null;
      LayoutBucket();
      LayoutShooter();
      UpdatePlayArea();
      LayoutGadageRegion();
      SetupTargetPosition();
      // From here on, StartLayout accepts a new request.
      m_isLayouting = false;

      Screen.autorotateToPortrait = true;
      Screen.autorotateToPortraitUpsideDown = true;
      // Landscape rotation comes back only when Start found it allowed and the device has an
      // accelerometer.
      if(hasLandOrientation){
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
      }
      Screen.orientation = ScreenOrientation.AutoRotation;
  
      m_layoutCount++;
      // Listeners to the finish event run after m_layoutCount has grown, so they see the new
      // count.
      CurrentEventManager.Publish<OnSceneLayoutFinishEvent>();
      DebugUtils.Log("layout Finish");
      this.FindObjectOfTypeInCache<UITopBar>().SetWorldName(this.FindObjectOfTypeInCache<PlaySceneSettings>().levelDefinition.m_episodeName);
      yield break;
    }

    private void OnDrawGizmos()
    {
      if (m_layoutCount <= 0)
        return;
      Gizmos.color = Color.black;
      GameUtil.DrawGizmosRect(m_gameFrame);

      if (m_gameLevel != null) {
        Gizmos.color = Color.blue;
        GameUtil.DrawGizmosRect(m_gameLevel.m_playArea);
      }
    }

    private void OnScoreChanged(int score)
    {
      m_uiScore.SetScore(score, true);
    }


    private void OnTurretQueueCountChange(int queueCount)
    {
      // Once the game state shows a win, the bar stops following the turret queue count.
      if (this.FindObjectOfTypeInCache<GameState>().m_resultType == GameResultType.Win)
        return;

      m_uiProgressBar.ProgressValue = queueCount;
    }


    // public methods

    public void Init(Camera uiCamera, Camera gameCamera)
    {
      // This must run before OnGameStart, a layout or a pause, since all of those read the cameras
      // and managers stored here.
      m_uiCamera = uiCamera;
      m_gameCamera = gameCamera;
      // The canvas renders through the game camera; m_uiCamera is used only to map the UI target
      // position.
      m_uiCanvas.worldCamera = m_gameCamera;
      m_scoreManager = this.FindObjectOfTypeInCache<BubbleScoreManager>();
      m_shooterManager = this.FindObjectOfTypeInCache<BubbleShooterManager>();
      m_bubbleFactory = this.FindObjectOfTypeInCache<GameFactory>();
      m_gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
      m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
      m_bubbleTracker = this.FindObjectOfTypeInCache<BubbleTracker>();
      m_scoreManager.m_onScoreChangedEvent += OnScoreChanged;
      m_topBar.m_pauseButton.onClick.AddListener(OnPauseButtonClick);
      this.FindObjectOfTypeInCache<UITopBar>().Hide(true);
    }

    private void OnStartGameClick(UIStartGamePopup popup)
    {
      // Starts a fresh attempt from the start-game popup. It collects the chosen pre-game
      // boosters, takes one life unless unlimited-life mode is on, restarts the game mode and
      // switches to gameplay music.
      this.FindObjectOfTypeInCache<UITopBar>().Hide(true);
      UIManager.Instance.HidePopup(UIPopupNameType.StartGame, true);


      popup.CollectPreGameBooster();
      AdvertisementManager.Instance.HideBanner();

      if (!Player.Instance.m_playerUnlimitedLife.IsUnlimitedHealthMode)
        Player.Instance.ConsumeHealth(1);

      GamePlayScene.Instance.m_gameMode.RestartGame();
      AudioManager.Instance.PlayMusic(MusicType.GamePlay);
    }

    private void OnQuitButtonClick()
    {
      UIManager.Instance.HidePopup(UIPopupNameType.Paused);
      // Quitting from pause goes through a surrender confirmation, and only its OK button calls
      // OnPlayerWantQuit.
      var surrender = UIManager.Instance.ShowPopup(UIPopupNameType.Surrender).GetComponent<UISurrenderPopup>();

      surrender.m_onOkClickedEvent += () => { this.FindObjectOfTypeInCache<GameMode>().OnPlayerWantQuit(); };
    }

    private void OnReplayButtonClick()
    {
      UIManager.Instance.HidePopup(UIPopupNameType.Paused);
      GameAnalyticsManager analMsg = GameAnalyticsManager.Instance;

      // Once any shot has been fired, retrying counts as surrendering and needs confirmation. The
      // level is recorded as failed only when OK is pressed.
      if (m_gameLevel.m_gameContext.m_shootHistory.Count > 0)
      {
        var surrender = UIManager.Instance.ShowPopup(UIPopupNameType.Surrender).GetComponent<UISurrenderPopup>();

        surrender.m_onOkClickedEvent += () =>
        {
          analMsg.FailLevel(PlaySceneSettings.Instance.m_levelName);
          this.FindObjectOfTypeInCache<GameMode>().OnPlayerWantQuit();
        };
      }
      else
      {
        // Without any shots, the failure is recorded at once. The start-game popup reopens only
        // with unlimited life or at least one life left; otherwise only the pause popup closes.
        analMsg.FailLevel(PlaySceneSettings.Instance.m_levelName);

        if (Player.Instance.m_playerUnlimitedLife.IsUnlimitedHealthMode || Player.Instance.GetHealthCount() > 0)
        {
          var settings = this.FindObjectOfTypeInCache<PlaySceneSettings>();
          var popup = UIManager.Instance.ShowPopup(UIPopupNameType.StartGame).GetComponent<UIStartGamePopup>();
          popup.Init(settings.m_levelName);
          popup.m_onPlayButtonClickEvent += OnStartGameClick;
        }
      }
    }

    private void OnPauseButtonClick()
    {
      // Pausing is ignored while game logic is running.
      if (this.FindObjectOfTypeInCache<LogicManager>().IsLogicRunning == true)
      {
        return;
      }

      AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
      bool isNoAd = Player.Instance.IsNoAdMode();
      bool showAd = false;
      bool isGameAd = false;
      // A game ad is shown on every third pause: the count restarts here at -1, as it is
      // incremented after each pause.
      if (m_pauseAdsCount >= 2)
      {
        m_pauseAdsCount = -1;
        showAd = true;

        // In no-ad mode the counter still cycles, but no game ad is shown and isGameAd stays
        // false.
        if (!isNoAd)
        {
          AdvertisementManager.Instance.ShowGameAd(0);
          isGameAd = true;
        }
      }

      var popup = UIManager.Instance.ShowPopup(UIPopupNameType.Paused).GetComponent<UIPausedPopup>();
      // A native ad is requested only outside no-ad mode, passing whether this pause reached the
      // ad count.
      var needShowNativeAd = !isNoAd && AdvertisementManager.Instance.NeedShowNativeAd(showAd);

      popup.m_onQuitClickEvent += OnQuitButtonClick;
      popup.m_onButtonRetryClickEvent += OnReplayButtonClick;
      popup.UpdateWith(needShowNativeAd);


      if (isGameAd)
      {
        // Any pending delayed ad is stopped first, so at most one waits at a time.
        if (m_coroutine != null)
        {
          StopCoroutine(m_coroutine);
          m_coroutine = null;
        }
        m_coroutine = this.StartCoroutine(DelayShowAfterAd());
      }

      m_pauseAdsCount++;
    }
    
    private IEnumerator DelayShowAfterAd()
    {
      // Half a second after the first game ad, this calls ShowGameAd(1).
      yield return new WaitForSeconds(0.5f);
      AdvertisementManager.Instance.ShowGameAd(1);
    }
  }
}
