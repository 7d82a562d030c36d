using System.Collections.Generic;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.Play.Movement;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The shooter: the ammo left, the two slots (the bubble to shoot and the next one), loading,
    /// swapping and firing, and the shots in flight.
    /// </summary>
    public class BubbleShooterManager : MonoBehaviour
    {
        [SerializeField]
        private BaseBubbleTurret _bubbleTurret;
        [SerializeField]
        private BaseAmmoSlot _firstSlot;
        [SerializeField]
        private BaseAmmoSlot _secondSlot;
        [SerializeField]
        private float _shootSpeed = 15f;
        // Height of the turret above the bottom of the game frame, leaving room for the buckets.
        [SerializeField]
        private float _bottomOffset = 1.5f;

        private GamePlayScene m_playScene;
        private List<BubbleType.Type> m_ammoQueue = new List<BubbleType.Type>();
        private List<BubbleAmmoMovement> m_movingList = new List<BubbleAmmoMovement>();
        private List<BubbleColor.Color> m_colorList = new List<BubbleColor.Color>();
        private bool m_isShown;
        private bool m_useLevelColor;

        public BaseBubbleTurret m_bubbleTurret { get { return _bubbleTurret; } }

        public BubbleEntity m_curBubble { get { return _firstSlot.m_bubble; } }

        // Rows the magic bottle recolours, counted up from the bottom of the board.
        private const int MAGIC_BOTTLE_ROWS = 3;

        void Start()
        {
            m_playScene = GamePlayScene.Instance;
            GameEvent.m_onPlayerClickBoosterItemEvent += OnPlayerClickBoosterItem;
        }

        void OnDestroy()
        {
            GameEvent.m_onPlayerClickBoosterItemEvent -= OnPlayerClickBoosterItem;
        }

        /// <summary>
        /// A bubble booster is loaded to be shot; the magic bottle turns the bottom rows into the
        /// colour of the bubble to shoot at once.
        /// </summary>
        private void OnPlayerClickBoosterItem(GameItem.Type itemType, BubbleType.Type bubbleType, bool showTip)
        {
            if (bubbleType != BubbleType.Type.None)
            {
                LoadBoosterBubble(bubbleType);
            }
            else if (itemType == GameItem.Type.MagicBottle && m_curBubble != null)
            {
                var effect = m_playScene.m_prefabFactory.CreateEntity<AssimilateVisualEffect>(PrefabName.VisualEffect_Assimilate);
                effect.transform.SetParent(m_playScene.m_gameEnv.m_effectRootTr, false);
                effect.m_fromTopRow = m_playScene.m_gameLevel.m_levelData.m_bottomRowHeight + MAGIC_BOTTLE_ROWS - 1;
                effect.TriggerEffect();
                var action = LMAssimilateAction.Create();
                action.m_targetColor = m_curBubble.m_bubbleColor;
                action.maxRowCount = MAGIC_BOTTLE_ROWS;
                this.FindObjectOfTypeInCache<LevelModifyManager>().PerformAction(action);
                CurrentEventManager.Publish(new OnComsumeInventoryItemEvent { itemType = itemType, bubbleType = bubbleType });
            }
        }

        public void DoLayout()
        {
            var frame = this.FindObjectOfTypeInCache<GamePlayUIManager>().m_gameFrame;
            _bubbleTurret.transform.position = new Vector3(frame.center.x, frame.yMin + _bottomOffset, _bubbleTurret.transform.position.z);
        }

        public void Setup(int count)
        {
            m_isShown = false;
            m_useLevelColor = false;
            for (int i = 0; i < count; i++)
            {
                m_ammoQueue.Add(BubbleType.Type.RegularBubble);
            }
        }

        public void ClearAmmo()
        {
            m_ammoQueue.Clear();
            foreach (var slot in new[] { _firstSlot, _secondSlot })
            {
                var bubble = slot.ConsumeAmmo();
                if (bubble != null)
                {
                    bubble.DestroyBubble();
                }
            }
        }

        public void ShowShooter()
        {
            m_isShown = true;
        }

        public Vector3 GetFirstSlotPosition()
        {
            return _firstSlot.m_position;
        }

        /// <summary>
        /// Shots left: the bubbles waiting and those in the slots, boosters not counted.
        /// </summary>
        public int GetBubbleQueueCount()
        {
            int count = m_ammoQueue.Count;
            foreach (var bubble in new[] { _firstSlot.m_bubble, _firstSlot.m_incomingBubble, _secondSlot.m_bubble })
            {
                if (bubble != null && BubbleUtility.BubbleTypeToItemType(bubble.m_bubbleType) == GameItem.Type.None)
                {
                    count++;
                }
            }
            return count;
        }

        public void OnDropAwardBubble()
        {
            OnDropBubble(ReplenishmentReason.Award, BubbleType.Type.RegularBubble, 1);
        }

        public void OnDropBubble(ReplenishmentReason reason, BubbleType.Type type, int count)
        {
            for (int i = 0; i < count; i++)
            {
                m_ammoQueue.Add(type);
            }
            NotifyQueueCount();
        }

        /// <summary>
        /// From now on new ammo takes any colour of the level, not only those left on the board.
        /// </summary>
        public void ResetAmmoProbabilityFromUsedColor()
        {
            m_useLevelColor = true;
        }

        /// <summary>
        /// Puts a booster bubble in place of the bubble to shoot, which goes back to the ammo.
        /// </summary>
        public void LoadBoosterBubble(BubbleType.Type type)
        {
            if (!m_isShown || _firstSlot.IsBusy || _firstSlot.m_bubble == null)
            {
                return;
            }
            var old = _firstSlot.ConsumeAmmo();
            if (BubbleUtility.BubbleTypeToItemType(old.m_bubbleType) == GameItem.Type.None)
            {
                m_ammoQueue.Insert(0, old.m_bubbleType);
            }
            old.DestroyBubble();
            _firstSlot.FillSlot(CreateAmmo(type));
        }

        public bool IsInSwapArea(Vector2 position)
        {
            return Vector2.Distance(position, _secondSlot.m_position) < m_playScene.m_gameLevel.m_cellWidth;
        }

        public void SwapAmmo()
        {
            if (_firstSlot.m_bubble == null || _secondSlot.m_bubble == null || _firstSlot.IsBusy || _secondSlot.IsBusy)
            {
                return;
            }
            var first = _firstSlot.ConsumeAmmo();
            var second = _secondSlot.ConsumeAmmo();
            _firstSlot.FillSlot(second);
            _secondSlot.FillSlot(first);
        }

        /// <summary>
        /// Fires the bubble of the first slot; false when shooting is blocked or it is not ready.
        /// </summary>
        public bool Shoot(Vector2 dir)
        {
            var shootLogic = m_playScene.m_gameMode.m_logicManager.m_shootLogic;
            if (!shootLogic.CanShoot || _firstSlot.m_bubble == null || _firstSlot.IsBusy)
            {
                return false;
            }
            var bubble = _firstSlot.ConsumeAmmo();
            var graphic = bubble.m_bubbleGraphic;
            // The flight adds its steps to the local position, so it needs a root without offset.
            graphic.m_cachedTr.SetParent(m_playScene.m_gameEnv.m_objectRootTr, true);
            var movement = graphic.gameObject.AddComponent<StandardBubbleAmmoMovement>();

            var context = m_playScene.m_gameLevel.m_gameContext;
            context.m_shootingBubbleList.Add(bubble);
            context.m_shootHistory.Add(bubble.m_bubbleType);
            m_movingList.Add(movement);
            shootLogic.Block(ShootLogic.BlockReasonType.Shooting);
            movement.Shoot(dir.normalized, _shootSpeed);
            _bubbleTurret.PlayShootAnim();

            if (BubbleUtility.BubbleTypeToItemType(bubble.m_bubbleType) != GameItem.Type.None)
            {
                CurrentEventManager.Publish(new OnComsumeInventoryItemEvent { itemType = GameItem.Type.None, bubbleType = bubble.m_bubbleType });
            }
            NotifyQueueCount();
            return true;
        }

        /// <summary>
        /// Takes the next bubble out of the shooter, from the slots first; null when none is left.
        /// </summary>
        public BubbleEntity TakeAmmo()
        {
            BubbleEntity bubble = null;
            if (_firstSlot.m_bubble != null && !_firstSlot.IsBusy)
            {
                bubble = _firstSlot.ConsumeAmmo();
            }
            else if (_secondSlot.m_bubble != null && !_secondSlot.IsBusy)
            {
                bubble = _secondSlot.ConsumeAmmo();
            }
            else if (m_ammoQueue.Count > 0)
            {
                bubble = CreateAmmo(m_ammoQueue[0]);
                m_ammoQueue.RemoveAt(0);
                bubble.m_bubbleGraphic.m_cachedTr.position = GetFirstSlotPosition();
            }
            if (bubble != null)
            {
                NotifyQueueCount();
            }
            return bubble;
        }

        public void FinishAllShootingBubble()
        {
            foreach (var movement in m_movingList)
            {
                if (movement != null && movement.m_isRunning)
                {
                    movement.CancelShoot();
                }
            }
            RemoveFinishedShots();
        }

        /// <summary>
        /// A shot is over once its flight stops; the flight is removed from the graphic, which is
        /// pooled and may serve another bubble.
        /// </summary>
        private void RemoveFinishedShots()
        {
            for (int i = m_movingList.Count - 1; i >= 0; i--)
            {
                var movement = m_movingList[i];
                if (movement != null && movement.m_isRunning)
                {
                    continue;
                }
                m_playScene.m_gameLevel.m_gameContext.m_shootingBubbleList.Remove(movement.m_bubbleEntity);
                m_movingList.RemoveAt(i);
                if (movement != null)
                {
                    Destroy(movement);
                }
            }
        }

        private void Reload()
        {
            if (_firstSlot.m_bubble == null && _firstSlot.m_incomingBubble == null && _secondSlot.m_bubble != null && !_secondSlot.IsBusy)
            {
                _secondSlot.FillTargetSlot();
            }
            if (_secondSlot.m_bubble == null && !_secondSlot.IsBusy && m_ammoQueue.Count > 0)
            {
                var type = m_ammoQueue[0];
                m_ammoQueue.RemoveAt(0);
                _secondSlot.FillSlot(CreateAmmo(type));
            }
        }

        private BubbleEntity CreateAmmo(BubbleType.Type type)
        {
            var color = type == BubbleType.Type.RegularBubble ? PickAmmoColor() : BubbleColor.Color.None;
            return m_playScene.m_prefabFactory.CreateBubbleAmmo(type, color, BubbleAttrFlagType.None);
        }

        /// <summary>
        /// A colour still on the board, so every shot can match; any level colour once none is
        /// left or after the reset.
        /// </summary>
        private BubbleColor.Color PickAmmoColor()
        {
            var level = m_playScene.m_gameLevel;
            m_colorList.Clear();
            if (!m_useLevelColor)
            {
                foreach (var bubble in level.m_bubbleLists)
                {
                    if (bubble.m_bubbleType == BubbleType.Type.RegularBubble && bubble.m_bubbleColor != BubbleColor.Color.None && !m_colorList.Contains(bubble.m_bubbleColor))
                    {
                        m_colorList.Add(bubble.m_bubbleColor);
                    }
                }
            }
            if (m_colorList.Count == 0)
            {
                return level.m_randomColorManager.GetRandomColor();
            }
            return m_colorList[Random.Range(0, m_colorList.Count)];
        }

        public void NotifyQueueCount()
        {
            GameEvent.OnTurretQueueCountChange(GetBubbleQueueCount());
        }

        void Update()
        {
            RemoveFinishedShots();
            if (m_isShown)
            {
                Reload();
            }
        }
    }
}
