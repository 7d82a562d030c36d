/*
 * Runs one level as an abstract component whose subclasses give the mode type and may build their
 * own target. StartGame and RestartGame both run StartGameCoroutine, which lays out the GUI once,
 * loads the level and shooter queue, creates the target if needed, sets the state to Running,
 * publishes OnGameStartEvent and keeps shooting blocked until the start cut-scene ends. Update
 * then waits for a shot to leave the board settled for SETTLE_TIME in a row, lifts the Shooting
 * block and starts the win or lose logic. RestartGame clears shots, bubbles and ammo before
 * reusing the same coroutine.
 */
using System.Collections;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.Play.Logic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Runs one level: builds the board and the ammo, starts the intro, and after every shot,
    /// once the board has settled, starts the win or the lose flow.
    /// </summary>
    public abstract class GameMode : MonoBehaviour
    {
        // The board must stay still this long after a shot before the result is decided.
        private const float SETTLE_TIME = 0.3f;

        [SerializeField]
        private Camera _uiCamera;

        private BaseGameTarget _gameTarget;
        private bool m_isLayoutDone;
        private float m_settleTime;

        public abstract GameModeType m_modeType { get; }
        public GamePlayScene m_playScene { get; private set; }
        public LogicManager m_logicManager { get; private set; }
        public float m_startTime { get; private set; }
        public bool m_isPlaying { get; private set; }

        /// <summary>
        /// A replaced target is destroyed, so the scene never holds two.
        /// </summary>
        public BaseGameTarget m_gameTarget
        {
            get { return _gameTarget; }
            protected set
            {
                // DestroyImmediate removes the old component at once, before the new one is
                // stored; assigning the same target again destroys nothing.
                if (_gameTarget != null && _gameTarget != value)
                {
                    DestroyImmediate(_gameTarget);
                }
                _gameTarget = value;
            }
        }

        protected virtual void Start()
        {
            m_playScene = GamePlayScene.Instance;
            m_logicManager = this.FindObjectOfTypeInCache<LogicManager>();
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
        }

        protected virtual void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
        }

        protected virtual void OnGameStart(OnGameStartEvent e)
        {
            m_startTime = Time.time;
        }

        protected virtual void CreateGameTarget()
        {
            // The base target is added to the scene's target object; subclasses may override this
            // to add another kind.
            m_gameTarget = m_playScene.m_gameEnv.m_targetObjectTr.gameObject.AddComponent<BaseGameTarget>();
        }

        public void StartGame()
        {
            StartCoroutine(StartGameCoroutine());
        }

        public void RestartGame()
        {
            FinishAllShootingBubble();
            m_playScene.m_gameLevel.DestroyAllBubbles();
            m_playScene.bubbleShooter.ClearAmmo();
            StartCoroutine(StartGameCoroutine());
        }

        private IEnumerator StartGameCoroutine()
        {
            // One frame lets every object of the scene run its Start first.
            yield return null;
            var settings = this.FindObjectOfTypeInCache<PlaySceneSettings>();
            if (!m_isLayoutDone)
            {
                settings.Setup(this.FindObjectOfTypeInCache<SceneManager>().m_sceneSettings as GamPlaySettings);
                var guiManager = m_playScene.m_guiManager;
                guiManager.Init(_uiCamera, m_playScene.mainCamera);
                guiManager.StartLayout();
                // Waits frame by frame until the GUI manager has laid out at least once.
                while (guiManager.m_layoutCount == 0)
                {
                    yield return null;
                }
                // Set after the first layout, so restarts skip the settings setup, the GUI layout
                // and the music start.
                m_isLayoutDone = true;
                AudioManager.Instance.PlayMusic(MusicType.GamePlay);
            }

            var levelDef = settings.levelDefinition;
            m_playScene.m_gameLevel.LoadLevel(levelDef);
            m_playScene.bubbleShooter.Setup(levelDef.queue);
            // The target lives for the scene; each start sets it up again.
            if (m_gameTarget == null)
            {
                CreateGameTarget();
            }
            m_playScene.m_prefabFactory.CreateDefaultPoolFromLevel();

            var gameState = m_playScene.m_gameState;
            gameState.ChangeResultType(GameResultType.None);
            gameState.ChangeState(GameState.State.Running);
            m_isPlaying = true;
            m_playScene.Publish(new OnGameStartEvent());
            m_playScene.bubbleShooter.NotifyQueueCount();

            var shootLogic = m_logicManager.m_shootLogic;
            // Blocks left from a previous run are lifted and Start is added, so no shot leaves
            // before the intro ends.
            shootLogic.UnBlock(ShootLogic.BlockReasonType.Win | ShootLogic.BlockReasonType.Lose | ShootLogic.BlockReasonType.Shooting);
            shootLogic.Block(ShootLogic.BlockReasonType.Start);
            // Removing first keeps a single handler across restarts, so the Start block is lifted
            // once per finish.
            m_logicManager.m_startLogic.m_onCutSceneFinishEvent -= OnStartLogicFinish;
            m_logicManager.m_startLogic.m_onCutSceneFinishEvent += OnStartLogicFinish;
            m_logicManager.m_startLogic.StartLogic();
            LoadingUIManager.Instance.RemoveLoadingUI();
        }

        private void OnStartLogicFinish(BaseGameLogic logic)
        {
            m_logicManager.m_shootLogic.UnBlock(ShootLogic.BlockReasonType.Start);
        }

        /// <summary>
        /// A quit goes through the lose flow, marked as coming from the menu.
        /// </summary>
        public void OnPlayerWantQuit()
        {
            // Flying shots are finished first, and m_isPlaying goes false so Update decides no win
            // or lose during the quit.
            FinishAllShootingBubble();
            m_isPlaying = false;
            m_logicManager.m_loseLogic.StartLogic(new Hashtable { { "from", "menu" } });
        }

        public void FinishAllShootingBubble()
        {
            m_playScene.bubbleShooter.FinishAllShootingBubble();
        }

        private bool IsBoardSettled()
        {
            var context = m_playScene.m_gameLevel.m_gameContext;
            // Not settled while a shot flies, the level is dirty or hanging is blocked, nor while
            // any bubble waits to be destroyed.
            if (context.m_shootingBubbleList.Count > 0 || context.m_levelIsDirty || context.IsHangBlocked)
            {
                return false;
            }
            foreach (var bubble in m_playScene.m_gameLevel.m_bubbleLists)
            {
                if (bubble.m_isPendingDestroy)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checked only while a shot is being resolved and nothing else blocks shooting.
        /// </summary>
        void Update()
        {
            var shootLogic = m_logicManager.m_shootLogic;
            // The block must be exactly Shooting; if Start, Win or Lose is also set, the equality
            // fails and nothing is checked.
            if (!m_isPlaying || shootLogic.m_blockReason != ShootLogic.BlockReasonType.Shooting)
            {
                return;
            }
            if (!IsBoardSettled())
            {
                // Any unsettled frame restarts the count, so the board must stay settled for 0.3 s
                // in a row; at 60 fps that is about 18 frames.
                m_settleTime = 0;
                return;
            }
            m_settleTime += Time.deltaTime;
            if (m_settleTime < SETTLE_TIME)
            {
                return;
            }
            m_settleTime = 0;
            // Lifting Shooting here lets the next shot go whenever no result follows.
            shootLogic.UnBlock(ShootLogic.BlockReasonType.Shooting);

            // Winning comes first: a complete target or an empty board wins even when the ammo is
            // spent.
            if (m_gameTarget.IsComplete || m_playScene.m_gameLevel.m_bubbleLists.Count == 0)
            {
                m_isPlaying = false;
                m_playScene.m_gameState.ChangeResultType(GameResultType.Win);
                m_logicManager.m_winLogic.StartLogic();
            }
            else if (m_playScene.bubbleShooter.GetBubbleQueueCount() == 0)
            {
                // Reached only when the target is not met; with ammo left, play simply goes on.
                m_logicManager.m_loseLogic.StartLogic();
            }
        }
    }
}
