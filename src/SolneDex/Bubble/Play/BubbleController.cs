/*
 * Creates the entities of one bubble type with itself as their controller, and decides what a
 * landed or hit bubble does. A landed player bubble waits one frame, then pushes its neighbours,
 * turns touching windmills and is swallowed, explodes, burns, recolours or matches. Removals go
 * out through the game context's events as lists of bubbles already flagged m_isPendingDestroy.
 * That flag keeps later steps from firing or counting a bubble twice. Temporary lists come from
 * ListPool and go back once the events have run, so a handler that keeps a list must copy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Behaviour of one bubble type, a child of BubbleControllerManager: it makes the entities of
    /// its type and decides what happens when a player bubble lands or a special bubble is hit.
    /// </summary>
    public class BubbleController : MonoBehaviour
    {
        /// <summary>
        /// A found group smaller than 3 pops nothing.
        /// </summary>
        private const int MatchCount = 3;
        /// <summary>
        /// The most bubbles a landing lava bubble may burn, passed to FindBubbleCanbeLava.
        /// </summary>
        private const int LavaBurnCount = 7;
        /// <summary>
        /// The shard count passed to LMIceAction.Create.
        /// </summary>
        private const int IceBreakCount = 3;

        public BubbleGraphic m_bubbleGraphPrefab;
        public BubbleType.Type m_bubbleType;
        public BubbleGroupPatternType m_groupPatternType;

        /// <summary>
        /// Raised by OnNeighborBubbleChanged, only for a removal, with the bubble and the neighbour
        /// that left.
        /// </summary>
        public event Action<BubbleEntity, BubbleEntity> m_onNeighborBubbleRemovedEvent;

        private GamePlayScene m_playScene;

        public void Init()
        {
            // This must run before any landing or trigger, since every path reads m_playScene.
            m_playScene = GamePlayScene.Instance;
        }

        public BubbleEntity CreateBubbleEntity(BubbleEntity entity, BubbleColor.Color color, BubbleAttrFlagType flagType)
        {
            return entity.Setup(this, color, flagType);
        }

        public void OnNeighborBubbleChanged(BubbleEntity self, BubbleEntity neighbor, bool isRemove)
        {
            if (isRemove && m_onNeighborBubbleRemovedEvent != null)
            {
                m_onNeighborBubbleRemovedEvent(self, neighbor);
            }
        }

        internal void OnPlayerBubbleAttached(BubbleEntity bubble)
        {
            StartCoroutine(PlayerBubbleAttachedCoroutine(bubble));
        }

        /// <summary>
        /// Waits one frame, so the attach event is out before any match.
        /// </summary>
        private IEnumerator PlayerBubbleAttachedCoroutine(BubbleEntity bubble)
        {
            yield return null;
            // The bubble may have been destroyed, detached or claimed by another effect during the
            // frame's wait.
            if (bubble.m_isAlive && bubble.m_isAttachedToGrid && !bubble.m_isPendingDestroy)
            {
                ResolvePlayerBubble(bubble);
                // A bubble that found no hold falls at the next hang check.
                m_playScene.m_gameLevel.m_gameContext.m_levelIsDirty = true;
            }
        }

        /// <summary>
        /// A player bubble has landed on the board: neighbours wobble and windmills turn, then by
        /// type it matches its colour, explodes or burns with lava.
        /// </summary>
        private void ResolvePlayerBubble(BubbleEntity bubble)
        {
            var context = m_playScene.m_gameLevel.m_gameContext;
            var finder = m_playScene.m_bubbleFinder;
            // Gathered once and used for the push, the windmill check, the black hole test and the
            // rainbow colour.
            var neighbors = ListPool<BubbleEntity>.Get();
            finder.GetNeighborBubbles(bubble, neighbors);
            var windmills = ListPool<BubbleEntity>.Get();
            foreach (var n in neighbors)
            {
                PushNeighbor(bubble, n);
                if (n.m_bubbleType == BubbleType.Type.WindMillBubble)
                {
                    // Several neighbours can belong to one windmill, so they are grouped by their
                    // head. A landing that touches two cells of one windmill raises one move
                    // event.
                    var head = n.m_gridSpace.m_groupHead.GetBubbleEntity();
                    if (head != null && !windmills.Contains(head))
                    {
                        windmills.Add(head);
                    }
                }
            }
            foreach (var head in windmills)
            {
                context.m_onWindmillMoveEvent?.Invoke(head);
            }
            ListPool<BubbleEntity>.Release(windmills);

            // The pushes and windmill events above still happen when a black hole swallows the
            // bubble.
            if (neighbors.Exists(n => n.m_bubbleType == BubbleType.Type.BlackHoleBubble))
            {
                // A black hole swallows the bubble that lands beside it.
                bubble.m_isPendingDestroy = true;
                CachedMonoBehavior<BubbleAnimationManager>.Instance.ShowMatchAnimation(bubble);
                ListPool<BubbleEntity>.Release(neighbors);
                return;
            }
            var list = ListPool<BubbleEntity>.Get();
            switch (bubble.m_bubbleType)
            {
                case BubbleType.Type.BombBubble:
                case BubbleType.Type.SmallBombBubble:
                    // A landed bomb sets itself off; TriggerSpecial's result is not needed for a
                    // bomb.
                    TriggerSpecial(bubble);
                    break;
                case BubbleType.Type.LavaBubble:
                    bubble.m_isPendingDestroy = true;
                    finder.FindBubbleCanbeLava(bubble, null, list, LavaBurnCount, false);
                    context.m_onTriggerLavaBubbleEvent?.Invoke(bubble, list);
                    break;
                case BubbleType.Type.RainbowBubble:
                    // The colour is picked from the neighbours. With None, nothing pops and the
                    // rainbow bubble stays as it is.
                    var color = finder.FindBestMatchColor(bubble, neighbors);
                    if (color != BubbleColor.Color.None)
                    {
                        // The colour has to change first, because Match reads m_bubbleColor.
                        bubble.ChangeColor(color, true);
                        Match(bubble, list);
                    }
                    break;
                default:
                    Match(bubble, list);
                    break;
            }
            ListPool<BubbleEntity>.Release(list);
            ListPool<BubbleEntity>.Release(neighbors);
        }

        private void Match(BubbleEntity bubble, List<BubbleEntity> list)
        {
            var finder = m_playScene.m_bubbleFinder;
            finder.FindMatchBubbles(bubble, bubble.m_bubbleColor, list);
            // Nothing is flagged, so the bubbles found stay on the board.
            if (list.Count < MatchCount)
            {
                return;
            }
            foreach (var b in list)
            {
                // Flagging the group first keeps its own members out of the specials found below,
                // since that check skips pending bubbles.
                b.m_isPendingDestroy = true;
            }
            // Special bubbles touching the popped group fire their own effect.
            var neighbors = ListPool<BubbleEntity>.Get();
            var specials = ListPool<BubbleEntity>.Get();
            foreach (var b in list)
            {
                finder.GetNeighborBubbles(b, neighbors);
                foreach (var n in neighbors)
                {
                    if (IsSpecialType(n.m_bubbleType) && !n.m_isPendingDestroy && !specials.Contains(n))
                    {
                        specials.Add(n);
                    }
                }
                // The same list is reused for every group member.
                neighbors.Clear();
            }
            // The match is announced before any special bubble fires.
            m_playScene.m_gameLevel.m_gameContext.m_onMatchBubbleEvent?.Invoke(bubble, list);
            foreach (var s in specials)
            {
                // One already taken by an earlier special's effect fires from there.
                if (!s.m_isPendingDestroy)
                {
                    s.TriggerRemovedByOther(bubble.m_bubbleType);
                }
            }
            ListPool<BubbleEntity>.Release(specials);
            ListPool<BubbleEntity>.Release(neighbors);
        }

        /// <summary>
        /// These are the six types TriggerSpecial handles, so every special found by Match has an
        /// effect.
        /// </summary>
        private static bool IsSpecialType(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.Award3Bubble:
                case BubbleType.Type.LightBubble:
                case BubbleType.Type.BombBubble:
                case BubbleType.Type.SmallBombBubble:
                case BubbleType.Type.ColorRemoverBubble:
                case BubbleType.Type.IceBubble:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fires the effect of a special bubble; returns false for a plain bubble, which the caller
        /// then pops.
        /// </summary>
        internal bool TriggerSpecial(BubbleEntity bubble)
        {
            var context = m_playScene.m_gameLevel.m_gameContext;
            var finder = m_playScene.m_bubbleFinder;
            var list = ListPool<BubbleEntity>.Get();
            bool handled = true;
            // The flag is set even for a plain bubble that returns false, since the caller pops it
            // anyway.
            bubble.m_isPendingDestroy = true;
            switch (bubble.m_bubbleType)
            {
                case BubbleType.Type.Award3Bubble:
                    context.m_onTriggerAwardBubbleEvent?.Invoke(bubble);
                    break;
                case BubbleType.Type.BombBubble:
                case BubbleType.Type.SmallBombBubble:
                    // The range is 2 for BombBubble and 1 for SmallBombBubble.
                    finder.FindBubblesInRange(bubble, bubble.m_bubbleType == BubbleType.Type.BombBubble ? 2 : 1, list);
                    // The victims are flagged before the event, so handlers and later matches skip
                    // them.
                    MarkPending(list);
                    context.m_onExplosionBubblesEvent?.Invoke(bubble, list);
                    break;
                case BubbleType.Type.LightBubble:
                    finder.FindRowBubbles(bubble, list);
                    MarkPending(list);
                    context.m_onLightBubblesEvent?.Invoke(bubble, list);
                    break;
                case BubbleType.Type.ColorRemoverBubble:
                    // LevelModifyManager runs this action. The flagging and the event wait for
                    // OnPreMatchEvent, when matchList has been filled, which may come after this
                    // method returns.
                    var remove = LMRemoveColorAction.Create(bubble.m_bubbleColor);
                    remove.OnPreMatchEvent += () =>
                    {
                        MarkPending(remove.matchList);
                        context.m_onColorRemoveEvent?.Invoke(bubble, remove.matchList);
                    };
                    this.FindObjectOfTypeInCache<LevelModifyManager>().PerformAction(remove);
                    break;
                case BubbleType.Type.IceBubble:
                    // The ice breaks and its shards pop the nearest bubbles.
                    var ice = LMIceAction.Create(bubble, IceBreakCount);
                    ice.OnPreMatchEvent += () =>
                    {
                        MarkPending(ice.matchList);
                        var animations = CachedMonoBehavior<BubbleAnimationManager>.Instance;
                        // The ice bubble pops at once and its shard targets pop 0.1 seconds later.
                        animations.ShowMatchAnimation(bubble);
                        foreach (var b in ice.matchList)
                        {
                            animations.ShowMatchAnimation(b, 0.1f);
                        }
                    };
                    this.FindObjectOfTypeInCache<LevelModifyManager>().PerformAction(ice);
                    break;
                default:
                    handled = false;
                    break;
            }
            ListPool<BubbleEntity>.Release(list);
            return handled;
        }

        /// <summary>
        /// A ghost or an animal that loses its hold is saved instead of falling: the ghost flies to
        /// the target, the animal leaves with the balloons. False for any other bubble.
        /// </summary>
        internal bool SaveOnHang(BubbleEntity bubble)
        {
            var env = m_playScene.m_gameEnv;
            if (bubble.m_bubbleType == BubbleType.Type.GhostBubble)
            {
                // Shooting is blocked with the GhostWin reason while the ghost flies.
                m_playScene.m_gameMode.m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.GhostWin);
                bubble.DetachFromBoard();
                this.FindObjectOfTypeInCache<GhostAnimation>().ShowWinAnim(bubble);
                return true;
            }
            if (!BubbleUtility.IsAnimalType(bubble.m_bubbleType))
            {
                return false;
            }
            Vector3 pos = bubble.GetRootTransform().position;
            var factory = m_playScene.m_prefabFactory;
            // Grid1AnimalBubble shows the mouse, Grid3AnimalBubble the rabbit, and any other
            // animal type the owl.
            var animal = factory.CreateEntity<EntityBase>(bubble.m_bubbleType == BubbleType.Type.Grid1AnimalBubble ? PrefabName.SpineMouse
                : bubble.m_bubbleType == BubbleType.Type.Grid3AnimalBubble ? PrefabName.SpineRabbit : PrefabName.SpineOwl);
            animal.transform.SetParent(env.m_effectRootTr, false);
            animal.transform.position = pos;
            // The animal figure is removed after one second.
            animal.DespawnWithDelay(1f);
            var balloons = factory.CreateEntity<BalloonVisualEffect>(PrefabName.VisualEffect_Balloon);
            balloons.transform.SetParent(env.m_effectRootTr, false);
            balloons.m_parent = env.m_objectRootTr;
            balloons.m_spawnPosition = pos;
            balloons.TriggerEffect();
            bubble.DestroyBubble();
            return true;
        }

        private static void MarkPending(List<BubbleEntity> list)
        {
            foreach (var b in list)
            {
                b.m_isPendingDestroy = true;
            }
        }

        private static void PushNeighbor(BubbleEntity bubble, BubbleEntity neighbor)
        {
            // Only a visible neighbour that is still attached is pushed, and only by a bubble that
            // sits on the grid.
            if (!neighbor.IsAttachedAndVisible || !bubble.m_isAttachedToGrid)
            {
                return;
            }
            Vector2 dir = neighbor.m_gridSpaceUI.m_visualPosition - bubble.m_gridSpaceUI.m_visualPosition;
            // A neighbour one cell to the east gets +2 on x. Pushes add to the current velocity,
            // so several landings build up.
            neighbor.m_gridSpaceUI.m_bubbleAnchor.m_velocity += dir.normalized * 2f;
        }
    }
}
