/*
 * Scene controller for bubble gameplay that exposes the gameplay subsystems to other code. Some of
 * them are serialized references on this object. Others are looked up through CachedMonoBehavior
 * or the object cache on each property access. Awake registers the static Instance and puts the
 * game state into Initialize. Once the kernel is loaded, it subscribes to load, start and exit
 * events. Setup starts the game mode, and unload returns unused items and clears the recycle
 * pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.Audio;
using SolneDex.Social;

namespace SolneDex.Bubble.Play
{
    public class GamePlayScene : BaseScene
    {
        /// <summary>
        /// Set in Awake; an existing instance is reported as an error but still replaced.
        /// </summary>
        public static GamePlayScene Instance { get; private set; }
        [SerializeField]
        private BubbleFinder _bubbleFinder;
        [SerializeField]
        private LevelScroll _levelScroll;
        [SerializeField]
        private EnvColliderManager _envCollider;
        [SerializeField]
        private BubbleShooterManager _bubbleShooter;
        [SerializeField]
        private Camera _mainCamera;
        [SerializeField]
        private BubbleTracker _bubbleTracker;
        [SerializeField]
        private BubbleFountain _bubbleFountain;
        [SerializeField]
        private ComboTracker _comboTracker;
        [SerializeField]
        private BubbleScoreManager _scoreManager;

        [SerializeField]
        private GameObject _canvasRoot;

        [SerializeField]
        private GamePlayBackground _background;
        public int defaultLevelIndexForTest = 1;

        public override SceneInfo.Type SceneType
        {
            get
            {
                return SceneInfo.Type.GamePlay;
            }
        }

        /// <summary>
        /// Unlike the serialized fields below, this and the other CachedMonoBehavior-backed
        /// properties resolve through the cache each time they are read.
        /// </summary>
        internal GameLevel m_gameLevel
        {
            get
            {
                return CachedMonoBehavior<GameLevel>.Instance;
            }
        }

        public BubbleManager m_bubbleMananger
        {
            get
            {
                return CachedMonoBehavior<BubbleManager>.Instance;
            }
        }
        public GamePlayUIManager m_guiManager
        {
            get
            {
                return CachedMonoBehavior<GamePlayUIManager>.Instance;
            }
        }

        internal BubbleFinder m_bubbleFinder
        {
            get
            {
                return _bubbleFinder;
            }
        }

        public LevelScroll m_levelScroll
        {
            get
            {
                return _levelScroll;
            }
        }

        public GameFactory m_prefabFactory
        {
            get
            {
                return CachedMonoBehavior<GameFactory>.Instance;
            }
        }
        public EnvColliderManager envCollider
        {
            get { return _envCollider; }
        }
        public GameEnv m_gameEnv
        {
            get
            {
                return CachedMonoBehavior<GameEnv>.Instance;
            }
        }

        public BubbleShooterManager bubbleShooter
        {
            get { return _bubbleShooter; }
        }

        public Camera mainCamera
        {
            get { return _mainCamera; }
        }

        /// <summary>
        /// Looked up through FindObjectOfTypeInCache on every read rather than stored.
        /// </summary>
        public GameMode m_gameMode
        {
            get
            {
                return this.FindObjectOfTypeInCache<GameMode>();
            }
        }

        public BubbleTracker bubbleTracker
        {
            get
            {
                return _bubbleTracker;
            }
        }

        public BubbleFountain bubbleFountain
        {
            get { return _bubbleFountain; }
        }

        public ComboTracker comboTracker
        {
            get { return _comboTracker; }
        }

        public BubbleScoreManager scoreManager
        {
            get { return _scoreManager; }
        }
        public GameObject canvasRoot
        {
            get
            {
                return _canvasRoot;
            }
        }

        public GamePlayBackground background
        {
            get
            {
                return _background;
            }
        }
        public GameState m_gameState { get; protected set; }

        void Awake()
        {
            if (Instance != null)
            {
                DebugUtils.LogError("GamePlayScene instance not null");
            }

            Instance = this;

            // Runs in Awake, so the game state is already in Initialize before Start and the
            // kernel wait begin.
            CreateGameState();
        }

        public override void OnKernelLoaded()
        {
            base.OnKernelLoaded();
            // Subscribing here instead of in Awake means these handlers only attach after the
            // kernel's event manager is ready.
            CurrentEventManager.Subscribe<OnGameLoadedEvent>(OnGameLoaded);
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Subscribe<OnGameExitEvent>(OnGameExit);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes the same three handlers that OnKernelLoaded attached.
            CurrentEventManager.Unsubscribe<OnGameLoadedEvent>(OnGameLoaded);
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Unsubscribe<OnGameExitEvent>(OnGameExit);
        }

        void CreateGameState()
        {
            m_gameState = CachedMonoBehavior<GameState>.Instance;
            m_gameState.ChangeState(GameState.State.Initialize);
        }

        void OnGameLoaded(OnGameLoadedEvent e)
        {
        }

        void OnGameStart(OnGameStartEvent e)
        {
            var analytics = GameAnalyticsManager.Instance;
            // The level name comes from the cached PlaySceneSettings, not from the settings passed
            // to SetupSceneAsync.
            analytics.EntryLevel(CachedMonoBehavior<PlaySceneSettings>.Instance.m_levelName);
            Player.Instance.IncreasePlayCount();
        }

        void OnGameExit(OnGameExitEvent e)
        {
        }

        public override IEnumerator SetupSceneAsync(SceneSettings settings)
        {
            // Resets this object's position before the game mode starts. The settings argument is
            // not read.
            transform.localPosition = Vector3.zero;

            m_gameMode.StartGame();
            yield break;
        }

        /// <summary>
        /// Empty override, so the base removal of the loading UI does not run for this scene.
        /// </summary>
        internal override void OnSceneReady()
        {
        }

        public override IEnumerator UnLoadSceneAsync()
        {
            // Unused game items are consumed before the pools are destroyed, while the scene's
            // objects still exist.
            Player.Instance.ConsumeUnusedGameItems();
            GameUtil.DestroyAllRecycleGameObjectPool();
            yield break;
        }
    }

}
