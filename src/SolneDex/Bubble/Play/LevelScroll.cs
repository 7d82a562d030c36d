/*
 * Moves the level's translate transform vertically so the bubble grid sits inside a scroll window
 * of the play area. The window limits are recomputed on each play-area change, and a game start
 * resets the state and takes the transform to move, so it must come before any movement call.
 * ScrollLevelOnGameStart snaps the roof bubbles to the roof limit and tweens down to the target,
 * taking the state from None through Welcome to Normal; after that, Update eases the level toward
 * the same target each frame once StartScroll has set m_isScrolling.
 */
using UnityEngine;
using System;
using DG.Tweening;
using SolneDex.Bubble.Play.Event;

namespace SolneDex.Bubble.Play
{
    public sealed class LevelScroll : MonoBehaviour
    {
        private GameEnv m_gameEnv;
        private GameLevel m_gameLevel;

        /// <summary>
        /// Base scroll rate in world units per second; TicketScroll multiplies it by an
        /// ease-in-sine factor of the remaining distance.
        /// </summary>
        [SerializeField]
        private float moveSpeed = 1f;
        /// <summary>
        /// Counted in rows: the roof limit sits roofGap row heights below the top of the play area.
        /// </summary>
        [SerializeField]
        private float roofGap;
        /// <summary>
        /// The start tween is speed-based, so this is world units per second, not a duration.
        /// </summary>
        [SerializeField]
        private float GameInMoveSpeed = 1f;

        public event Action m_onScrollCompleteEvent;
        public event Action<bool> m_onScrollStateChangeOnWelcome;
        public State m_state { get; private set; }
        public float m_bottomLimitedHeight { get; private set; }
        public float m_roofLimitedHeight { get; private set; }
        public bool m_isScrolling { get; private set; }
        private float m_delayToMove;
        private Transform m_translateTransform;


        private void Start()
        {
            m_isScrolling = false;
            m_gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();

            CurrentEventManager.Subscribe<OnPlayAreaChangedEvent>(OnPlayAreaChanged);

            //Start game event -> reset state
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnPlayAreaChangedEvent>(OnPlayAreaChanged);

            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
        }

        void OnPlayAreaChanged(OnPlayAreaChangedEvent e)
        {
            UpdateScrollRegion();
        }

        void OnGameStart(OnGameStartEvent e)
        {
            m_state = State.None;
            // Removes every completion subscriber, so listeners have to subscribe again for each
            // game.
            m_onScrollCompleteEvent = null;
            m_translateTransform = m_gameEnv.m_translateObjectTr;
        }


        private void UpdateScrollRegion()
        {
            float cellSize = m_gameLevel.m_cellRowHeight;
            bool isWheelMode = this.FindObjectOfTypeInCache<GameMode>().m_modeType == GameModeType.WHEEL;
            // Wheel mode raises the bottom limit by 3 rows, other modes by 7. With a row height of
            // 1, a play area from 0 to 20, roofGap 1 and a non-wheel mode, the limits are 0 + 7 +
            // 0.5 = 7.5 and 20 - 0.5 - 1 = 18.5.
            int bubbleCount = isWheelMode ? 3 : 7;
            m_bottomLimitedHeight = m_gameLevel.m_playArea.yMin + cellSize * bubbleCount + cellSize / 2;
            m_roofLimitedHeight = m_gameLevel.m_playArea.yMax - cellSize / 2 - roofGap * cellSize;
        }

        /// <summary>
        /// Returns where the bottom bubble should sit: with the 7.5 to 18.5 window (height 11), a
        /// level 15 high gets 7.5, while a level 5 high hangs from the roof and gets 18.5 - 5 =
        /// 13.5. An empty grid yields -1.
        /// </summary>
        private float GetBottomTargetHeight()
        {
            if (m_gameLevel.m_levelData.gridList.RowCount <= 0)
            {
                return -1;
            }

            float levelHeight = m_gameLevel.GetLevelHeight();
            float scrollHeight = m_roofLimitedHeight - m_bottomLimitedHeight;
            if (scrollHeight <= levelHeight)
                return m_bottomLimitedHeight;

            return m_roofLimitedHeight - levelHeight;
        }

        /// <summary>
        /// Vertical shift that brings the bottom bubble to its target, positive meaning move up; 0
        /// for an empty grid.
        /// </summary>
        public float GetCurBottomDelta()
        {
            float destHeight = GetBottomTargetHeight();
            if (destHeight == -1)
            {
                return 0;
            }
            float bottomBubbleHeight = m_gameLevel.BottomBubbleHeightWorld;

            return destHeight - bottomBubbleHeight;
        }

        #region scroll on game start

        public enum State
        {
            None,
            Welcome,
            Normal,
        }

        void OnScrollComplete()
        {
            m_isScrolling = false;
            if (m_onScrollCompleteEvent != null)
            {
                m_onScrollCompleteEvent();
            }
        }

        void OnScrollOnGameStartComplete()
        {
            m_state = State.Normal;
            if (m_onScrollStateChangeOnWelcome != null)
            {
                m_onScrollStateChangeOnWelcome(false);
            }
            OnScrollComplete();
        }

        /// <summary>
        /// Only valid right after a game start has set the state to None; any other state logs an
        /// error and does nothing.
        /// </summary>
        public void ScrollLevelOnGameStart(float delay)
        {
            if (m_state != State.None)
            {
                Debug.LogError("ScrollLevelOnGameStart invalid state");
                return;
            }
            m_state = State.Welcome;
            if (m_onScrollStateChangeOnWelcome != null)
            {
                m_onScrollStateChangeOnWelcome(true);
            }
            // Snapping first means the measured delta covers the whole drop from the roof to the
            // target.
            SetLevelRoofHeightToRoof();
            float moveAmount = GetCurBottomDelta();

            m_isScrolling = true;
            Vector3 pos = new Vector3(0, moveAmount, 0);
            Vector3 des = m_translateTransform.localPosition + pos;

            m_translateTransform.DOLocalMove(des, GameInMoveSpeed, false)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                        OnScrollOnGameStartComplete();
                    }).SetDelay(delay);
        }
        #endregion


        public void SetLevelRoofHeightToRoof()
        {
            SetLevelRoofHeight(m_roofLimitedHeight);
        }


        /// <summary>
        /// set limit height of level, units is world units.
        /// </summary>
        /// <param name="h"></param>
        public void SetLevelRoofHeight(float h)
        {
            // Shifts the level by the gap between h and the roof bubble, so a roof bubble at 20
            // and h of 18.5 move the level by -1.5.
            float topOfLevelY = m_gameLevel.RoofBubbleHeightWorld;
            float delta = h - topOfLevelY;
            TranslateY(delta);
        }

        public float m_distanceToBottom
        {
            get
            {
                float bottom = m_gameLevel.BottomBubbleHeightWorld;
                return bottom - m_bottomLimitedHeight;
            }
        }

        public float m_distanceToRoof
        {
            get
            {
                float roof = m_gameLevel.TopHeightWorld;
                return roof - m_roofLimitedHeight;
            }
        }


        public float GetLevelPositionY()
        {
            return m_translateTransform.localPosition.y;
        }

        /// <summary>
        /// the position of level
        /// </summary>
        /// <param name="h"></param>
        public void SetLevelPositionY(float h)
        {
            Vector3 pos = m_gameEnv.m_translateObjectTr.localPosition;
            m_translateTransform.localPosition = new Vector3(pos.x, h, pos.z);
        }

        public void TranslateY(float h)
        {
            Vector3 pos = m_translateTransform.localPosition;
            pos.y += h;
            m_translateTransform.localPosition = pos;
        }

        public void StartScroll()
        {
            m_isScrolling = true;
        }

        /// <summary>
        /// scroll by time to bottom
        /// </summary>
        public void TicketScroll(float dt)
        {
            // Runs only after the start scroll has finished and while StartScroll's flag is set.
            if (!m_isScrolling || m_state != State.Normal)
            {
                return;
            }

            float moveAmount = GetCurBottomDelta();

            float absDelta = Mathf.Abs(moveAmount);
            // Within 0.001 units the level counts as arrived and scrolling stops until StartScroll
            // is called again.
            if (absDelta < 0.001f)
            {
                m_isScrolling = false;
                return;
            }

            float movingRate = moveSpeed;
            float t = absDelta;
            t = Interpolate.Ease(Interpolate.EaseType.EaseInSine)(1, 10, t, 4);
            movingRate *= t;
            float maxDelta = UnityEngine.Time.deltaTime * movingRate;
            float deltaY;
            // Clamps the step: if the rate is 2 and a frame takes 0.02 seconds, maxDelta is 0.04,
            // so a remaining 0.03 is covered at once while -0.5 moves by -0.04.
            if (moveAmount < maxDelta && moveAmount > -maxDelta)
            {
                deltaY = moveAmount;
            }
            else
            {
                deltaY = (moveAmount > 0) ? maxDelta : -maxDelta;
            }

            moveAmount -= deltaY;
            TranslateY(deltaY);
        }

        void Update()
        {
            TicketScroll(Time.deltaTime);
        }
    }
}
