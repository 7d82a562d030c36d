using System.Collections.Generic;
using DG.Tweening;
using SolneDex.Bubble.Play.Movement;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// One bubble: on the board (with a grid space and its UI), in the shooter as ammo, or falling.
    /// The graphic exists only while the bubble is shown.
    /// </summary>
    public class BubbleEntity
    {
        public BubbleController m_bubbleCtrl { get; private set; }
        public BubbleType.Type m_bubbleType { get; private set; }
        public BubbleColor.Color m_bubbleColor { get; private set; }
        public BubbleAttrFlagType m_attrFlag { get; private set; }

        public BubbleGraphic m_bubbleGraphic { get; private set; }
        public GridSpaceContainer m_gridSpaceUI { get; private set; }
        public GridSpaceDef m_gridSpace { get; private set; }

        public bool m_isAlive { get; private set; }
        public bool m_isDropping { get; private set; }
        public bool m_isPendingDestroy { get; set; }
        /// <summary>
        /// Steps from the bubble that started the match; the match pops spread by it.
        /// </summary>
        public int m_matchDepth { get; set; }

        public bool m_isWindmillMoving { get; set; }
        public int m_windmillMoveCount { get; set; }

        public bool m_isAttachedToGrid { get { return m_gridSpaceUI != null; } }

        public bool IsAttachedAndVisible
        {
            get { return m_isAttachedToGrid && m_gridSpaceUI.m_visibleListNode.List != null; }
        }

        /// <summary>
        /// The ring of cells around a windmill head, in turning order.
        /// </summary>
        public List<HexPoint> m_chainPoint { get; set; }

        internal BubbleEntity Setup(BubbleController ctrl, BubbleColor.Color color, BubbleAttrFlagType flag)
        {
            m_bubbleCtrl = ctrl;
            m_bubbleType = ctrl.m_bubbleType;
            m_bubbleColor = color;
            m_attrFlag = flag;
            m_isAlive = true;
            m_isDropping = false;
            m_isPendingDestroy = false;
            m_matchDepth = 0;
            m_isWindmillMoving = false;
            m_windmillMoveCount = 0;
            m_chainPoint = null;
            return this;
        }

        public Transform GetRootTransform()
        {
            return m_bubbleGraphic != null ? m_bubbleGraphic.m_cachedTr : m_gridSpaceUI.m_cachedTr;
        }

        public void CreateBubbleUI()
        {
            if (m_bubbleGraphic != null)
            {
                return;
            }
            m_bubbleGraphic = GamePlayScene.Instance.m_prefabFactory.CreateBubbleGraphic(this);
            m_bubbleGraphic.m_bubbleEntity = this;
            m_bubbleGraphic.UpdateLook();
            if (m_isAttachedToGrid)
            {
                BindGraphicToGridSpace();
            }
            else
            {
                GameObjectHelper.SetLayerRecursively(m_bubbleGraphic.gameObject, BubbleLayer.Ammo);
            }
        }

        public void RemoveBubbleUI()
        {
            if (m_bubbleGraphic == null)
            {
                return;
            }
            if (m_isAttachedToGrid)
            {
                m_gridSpaceUI.m_bubbleAnchor.m_targetTr = null;
            }
            m_bubbleGraphic.m_bubbleEntity = null;
            m_bubbleGraphic.Despawn();
            m_bubbleGraphic = null;
        }

        private void BindGraphicToGridSpace()
        {
            GameObjectHelper.SetLayerRecursively(m_bubbleGraphic.gameObject, BubbleLayer.Attached);
            var tr = m_bubbleGraphic.m_cachedTr;
            tr.SetParent(m_gridSpaceUI.m_cachedTr, false);
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
            tr.localScale = Vector3.one * GamePlayScene.Instance.m_gameLevel.m_curBubbleScale;
            var anchor = m_gridSpaceUI.m_bubbleAnchor;
            anchor.Reset();
            anchor.m_targetTr = tr;
            anchor.m_targetPosition = m_gridSpaceUI.m_visualPosition;
        }

        public void OnAttachedToBoard(GridSpaceContainer gridSpaceUI)
        {
            m_gridSpaceUI = gridSpaceUI;
            m_gridSpace = gridSpaceUI.m_gridSpace;
            if (m_bubbleGraphic != null)
            {
                BindGraphicToGridSpace();
            }
        }

        public void OnDetachFromBoard()
        {
            m_gridSpaceUI.m_bubbleAnchor.m_targetTr = null;
            m_gridSpaceUI = null;
            m_gridSpace = null;
        }

        public void DetachFromBoard()
        {
            if (m_isAttachedToGrid)
            {
                GamePlayScene.Instance.m_bubbleMananger.DetachBubbleFromBoard(this);
            }
        }

        public void Tick(float dt)
        {
            m_gridSpaceUI.m_bubbleAnchor.Tick(dt);
        }

        /// <summary>
        /// Removes the bubble from the board and the screen for good; safe to call twice.
        /// </summary>
        public void DestroyBubble()
        {
            if (!m_isAlive)
            {
                return;
            }
            m_isAlive = false;
            RemoveBubbleUI();
            DetachFromBoard();
        }

        /// <summary>
        /// The bubble lost its hold: it leaves the board and falls toward the buckets. A chained
        /// bubble takes its whole chain with it.
        /// </summary>
        public void OnBubbleHang()
        {
            if (!m_isAlive || m_isDropping)
            {
                return;
            }
            if (m_isAttachedToGrid && m_gridSpace.m_groupType == BubbleGroupType.Group_Chain
                && (!m_gridSpace.IsGroupHead || m_gridSpace.m_groupBodyCount > 0))
            {
                GamePlayScene.Instance.m_bubbleMananger.HangChainedBubble(this);
                return;
            }
            m_isDropping = true;
            if (m_bubbleCtrl.SaveOnHang(this))
            {
                return;
            }
            DetachFromBoard();
            if (m_bubbleGraphic == null)
            {
                DestroyBubble();
                return;
            }
            m_bubbleGraphic.StartFall(GamePlayScene.Instance.m_gameEnv.m_hangRootTr);
        }

        /// <summary>
        /// Called on the ammo when its flight ends: it attaches at the movement's point, or pops
        /// when it hit the ground, an invalid spot or is a fire bubble.
        /// </summary>
        public void OnShootFinish()
        {
            var movement = m_bubbleGraphic.GetComponent<BubbleAmmoMovement>();
            var scene = GamePlayScene.Instance;
            BubbleEntity attached = null;
            bool canAttach = !movement.m_isCancel && !movement.m_isHitGround && !movement.m_isInInvalidPosition
                && m_bubbleType != BubbleType.Type.FireBubble
                && scene.m_gameLevel.m_levelData.GetItem(movement.m_perfectPoint) == null;
            if (canAttach)
            {
                attached = scene.m_bubbleMananger.AttachBubbleAmmoToBoard(this, movement.m_perfectPoint);
            }
            if (attached != null)
            {
                DestroyBubble();
            }
            else
            {
                CachedMonoBehavior<BubbleAnimationManager>.Instance.ShowMatchAnimation(this);
            }
        }

        /// <summary>
        /// The new board bubble starts where the ammo stopped; its anchor pulls it into the cell.
        /// </summary>
        public void OnSpawnFromAmmoBubble(BubbleEntity ammo)
        {
            m_attrFlag = ammo.m_attrFlag;
            if (m_bubbleGraphic == null || ammo.m_bubbleGraphic == null)
            {
                return;
            }
            var pos = ammo.m_bubbleGraphic.m_cachedTr.position;
            pos.z = m_bubbleGraphic.m_cachedTr.position.z;
            m_bubbleGraphic.m_cachedTr.position = pos;
        }

        public void OnAttachPlayerBubbleStart(BubbleEntity ammo)
        {
            m_bubbleCtrl.OnPlayerBubbleAttached(this);
        }

        /// <summary>
        /// A fired bubble passing through (fire bubble, or any bubble through an empty bubble).
        /// </summary>
        public void OnHitByPlayerBubble(BubbleEntity shooter)
        {
            m_isPendingDestroy = true;
        }

        /// <summary>
        /// Removed by a match or an effect. Returns true when the bubble handles its own removal
        /// (specials fire their effect), false when the caller plays the match animation.
        /// </summary>
        public bool TriggerRemovedByOther(BubbleType.Type byType)
        {
            if (!m_isAlive)
            {
                return true;
            }
            m_isPendingDestroy = true;
            return m_bubbleCtrl.TriggerSpecial(this);
        }

        public bool HasAttr(BubbleAttrFlagType attr)
        {
            return (m_attrFlag & attr) != 0;
        }

        public void RemoveAttr(BubbleAttrFlagType attr)
        {
            m_attrFlag &= ~attr;
        }

        public void ChangeColor(BubbleColor.Color color, bool playEffect)
        {
            m_bubbleColor = color;
            if (m_bubbleGraphic == null)
            {
                return;
            }
            m_bubbleGraphic.UpdateLook();
            if (playEffect)
            {
                m_bubbleGraphic.m_cachedTr.localScale = Vector3.one * 0.7f;
                m_bubbleGraphic.m_cachedTr.DOScale(1f, 0.2f);
            }
        }

        public void UpdateBubbleUIByAttr()
        {
            if (m_bubbleGraphic != null)
            {
                m_bubbleGraphic.UpdateLook();
            }
        }
    }
}
