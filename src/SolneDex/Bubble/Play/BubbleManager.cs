/*
 * Places bubbles on the hex board and takes them off again, keeping three views in step: the
 * level's grid data, a pooled container per occupied cell, and the visibility manager's list of
 * visible containers. Spawning creates an entity through the factory, attaches a head cell plus
 * any pattern body cells to the level data, then builds and parents the container. Detaching
 * undoes these steps and returns the container to the pool. Pattern bubbles and windmill chains
 * are linked through head and body cell lists, and a detach must dissolve those links. Start must
 * run before any spawn, because it resolves the singletons and creates the pool.
 */
namespace SolneDex.Bubble.Play
{
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class BubbleManager : MonoBehaviour
    {
        private GameLevel m_gameLevel;
        private GamePlayScene m_playScene;

        private GridSpaceVisibilityManager m_gridSpaceUIVisibilityManager;
        public GridSpaceContainer m_gridSpaceUIPrefab;
        private FastPool m_gridSpaceUIPrefabPool;
        /// <summary>
        /// Counts successful detaches made through the BubbleEntity overload only; the HexPoint and
        /// GridSpaceDef overloads leave it alone. It is reset to zero on each game start.
        /// </summary>
        public int m_bubbleRemoveID { get; private set; }

        private void Start()
        {
            // Each Instance read throws if the scene lacks that object, so all three must exist
            // when Start runs.
            this.m_playScene = CachedMonoBehavior<GamePlayScene>.Instance;
            this.m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
            CurrentEventManager.SubscribePost<Event.OnGameStartEvent>(this.OnGameStart);
            this.m_gridSpaceUIVisibilityManager = CachedMonoBehavior<GridSpaceVisibilityManager>.Instance;
            this.m_gridSpaceUIPrefabPool = FastPoolManager.CreatePool(this.m_gridSpaceUIPrefab.gameObject);
        }
        private void OnDestroy()
        {
            // Removes the same delegate that Start subscribed, so the event source stops calling
            // into a destroyed component.
            CurrentEventManager.Unsubscribe<Event.OnGameStartEvent>(this.OnGameStart);
        }
        private void OnGameStart(Event.OnGameStartEvent e)
        {
            this.m_bubbleRemoveID = 0;
        }

        /// <summary>
        /// Gives null if the target cell already holds an item. The new bubble takes the ammo's
        /// type and color with no attribute flags, then receives the ammo for its own setup before
        /// the attach event is raised.
        /// </summary>
        internal BubbleEntity AttachBubbleAmmoToBoard(BubbleEntity bubbleAmmo, HexPoint p)
        {
            GridSpaceDef itemAtGrid = this.m_gameLevel.m_levelData.GetItem(p);
            if (itemAtGrid != null)
            {
                Debug.LogError("AttachCollisionBubbleToGrid, grid is not empty");
                return null;
            }

            var bubble = this.SpawnVisibleBubbleAtGrid(p, bubbleAmmo.m_bubbleType, bubbleAmmo.m_bubbleColor, BubbleAttrFlagType.None);
            bubble.OnSpawnFromAmmoBubble(bubbleAmmo);
            bubble.OnAttachPlayerBubbleStart(bubbleAmmo);
            
            GameEvent.OnPlayerBubbleAttached(bubble);

            return bubble;
        }

        public BubbleEntity FindRandomTopVisibleBubble()
        {
            // int.MinValue is treated as meaning there is no top spawn row.
            if (this.m_gridSpaceUIVisibilityManager.m_topSpawnRowHeight == int.MinValue)
            {
                return null;
            }
            // Scans the top visible spawn row segment by segment, where each segment's cells lie
            // between BufferStart and BufferEnd. It returns the first bubble that is attached and
            // visible, so the pick follows scan order.
            var row = this.m_gameLevel.m_levelData.gridList.GetRowAt(this.m_gridSpaceUIVisibilityManager.m_topVisibleSpawnRowHeight);
            if (row == null)
            {
                return null;
            }

            var iter = row.rowNode;
            while (iter != null)
            {
                var item = iter.Value;
                iter = iter.Next;
                
                for (var i = item.BufferStart; i < item.BufferEnd; ++i)
                {
                    var space = item.RowData[i];
                    
                    var bubble = space.GetBubbleEntity();
                    if (bubble == null)
                    {
                        continue;
                    }

                    if (!bubble.IsAttachedAndVisible)
                    {
                        continue;
                    }
                    return bubble;
                }
            }
            return null;
        }

        public void TickBubbleFixedUpdate(float dt)
        {
            // The next node is read before Tick, so a tick that removes its own container from the
            // visible list does not end the walk.
            var p = this.m_gridSpaceUIVisibilityManager.m_visibleGridSpaceUIList.First;
            while (p != null)
            {
                var k = p;
                p = p.Next;
                var item = k.Value;
                item.m_bubbleEntity.Tick(dt);
            }
        }
        
        public BubbleEntity SpawnBubbleAtGrid(HexPoint p, BubbleType.Type type, BubbleColor.Color color, BubbleAttrFlagType flagType)
        {
            // If attaching fails, the result is null and the new entity stays off the board.
            var factory = ObjectExtension.FindObjectOfTypeInCache<GameFactory>(this);
            var bubble = factory.CreateBubbleEntity(type, color, flagType);
            
            if (!this.AttachBubbleToLevel(bubble, p))
            {
                return null;
            }

            return bubble;
        }

        public BubbleEntity SpawnVisibleBubbleAtGrid(HexPoint p, BubbleType.Type type, BubbleColor.Color color, BubbleAttrFlagType flagType)
        {
            var bubble = this.SpawnBubbleAtGrid(p, type, color, flagType);
            if (bubble == null)
            {
                Debug.LogError("SpawnNewBubbleAt fail");
                return null;
            }

            // The container is marked visible at once; SpawnBubbleAtGrid leaves visibility to its
            // caller.
            this.m_gridSpaceUIVisibilityManager.UpdateGridSpaceUIVisibility(bubble.m_gridSpaceUI, true);
            return bubble;
        }

        internal bool AttachBubbleToLevel(BubbleEntity bubble, HexPoint hexpoint)
        {
            // A bubble that already has a grid space is refused.
            if (bubble.m_gridSpace != null)
            {
                Debug.LogError("AttachBubbleToLevel gridSpace is not null");
                return false;
            }
            GridSpaceDef gridSpace = new GridSpaceDef();
            gridSpace.Init();
            gridSpace.m_hexPoint = hexpoint;

            // The pattern comes from the bubble's controller, and the head cell at hexpoint gets
            // the same pattern and group type as its body cells.
            var groupPatternType = bubble.m_bubbleCtrl.m_groupPatternType;
            gridSpace.m_groupPatternType = groupPatternType;
            if (groupPatternType != BubbleGroupPatternType.None)
            {
                if (bubble.m_bubbleType == BubbleType.Type.WindMillBubble)
                {
                    Debug.LogError("WindMillBubble not support pattern");
                    return false;
                }
                gridSpace.m_groupType = BubbleGroupType.Group_Pattern;
                
                var localPoints = BubbleUtility.GetPatternPoint(groupPatternType);
                // Index 0 is the head's own Zero offset, so bodies start at 1. Example: a T3 head
                // at p gets bodies at p + SouthWest and p + SouthEast, and these are attached
                // before the head.
                for (var i = 1; i < localPoints.Length; ++i)
                {
                    GridSpaceDef bodySpace = new GridSpaceDef();
                    bodySpace.Init();
                    bodySpace.m_hexPoint = hexpoint + localPoints[i];
                    bodySpace.m_groupPatternType = groupPatternType;
                    bodySpace.m_groupType = BubbleGroupType.Group_Pattern;

                    // A failure here takes the earlier body cells off the grid again.
                    if (!this.m_gameLevel.m_levelData.AttachItemToGrid(bodySpace, bodySpace.m_hexPoint))
                    {
                        Debug.LogError("Error to attach bubble local point");
                        // Only bodies attached so far are in m_groupBody, because AddGroupBody
                        // runs after each successful attach. The head itself was never attached.
                        gridSpace.m_groupBody.ForEach(body => this.m_gameLevel.m_levelData.RemoveItem(body));
                        return false;
                    }
                    gridSpace.AddGroupBody(bodySpace);
                }
            }
            else
            {
                // Without a pattern, a windmill becomes a one-cell chain head that
                // CreateChainedBubble can later add bodies to; other types are single cells.
                if (bubble.m_bubbleType == BubbleType.Type.WindMillBubble)
                {
                    gridSpace.m_groupType = BubbleGroupType.Group_Chain;
                }
                else
                {
                    gridSpace.m_groupType = BubbleGroupType.Single;
                }
            }

            if (!this.m_gameLevel.m_levelData.AttachItemToGrid(gridSpace, gridSpace.m_hexPoint))
            {
                Debug.LogError("Error to attach bubble");
                // Here every body is already attached, so all of them are taken off again.
                gridSpace.m_groupBody.ForEach(body => this.m_gameLevel.m_levelData.RemoveItem(body));
                return false;
            }

            // The container comes from the pool with no parent. It is linked to its grid data,
            // parented under the bubbles root, and then placed at m_visualPosition there.
            var gridSpaceUI = this.m_gridSpaceUIPrefabPool.FastInstantiate<GridSpaceContainer>(null);
            gridSpace.m_gridSpaceUI = gridSpaceUI;

            gridSpaceUI.Init(m_gameLevel);
            gridSpaceUI.m_bubbleEntity = bubble;
            gridSpaceUI.SetGridSpace(gridSpace);

            gridSpaceUI.transform.SetParent(this.m_playScene.m_gameEnv.bubblesObjectTr, false);
            gridSpaceUI.transform.localPosition = gridSpaceUI.m_visualPosition;

            // The entity and the level are told only after both the grid data and the container
            // are in place.
            bubble.OnAttachedToBoard(gridSpaceUI);
            this.m_gameLevel.OnLevelAddBubble(bubble);

            return true;
        }

        internal bool DetachBubbleFromBoard(BubbleEntity bubble)
        {
            if (!bubble.m_isAttachedToGrid)
            {
                Debug.LogError("cannot detach unattached bubble");
                return false;
            }
#pragma warning disable 612
            // The removal is counted only when the cell-level detach succeeds.
            if (!this.DetachBubbleFromBoard(bubble.m_gridSpace))
#pragma warning restore 612
            {
                Debug.LogError("DetachBubble, fail");
                return false;
            }
            this.m_bubbleRemoveID++;
            return true;
        }
        
        internal bool DetachBubbleFromBoard(HexPoint p)
        {
            // Looks up the cell at p; this path does not touch m_bubbleRemoveID.
            GridSpaceDef gridSpace = this.m_gameLevel.m_levelData.GetItem(p);
            if (gridSpace == null)
            {
                Debug.LogError("DetachFromGrid, space not existed");
                return false;
            }
            
            return DetachBubbleFromBoard(gridSpace);
        }

        internal bool DetachBubbleFromBoard(GridSpaceDef space)
        {
#pragma warning disable 612

            bool result = false;
            // A pattern can only be detached from its head cell. Its body cells are removed from
            // the level data first, and the head is removed further down.
            if (space.m_groupType == BubbleGroupType.Group_Pattern)
            {
                if (!space.IsGroupHead)
                {
                    Debug.LogError("DetachFromGrid bug 0");
                    return false;
                }
                foreach (var gridSpace in space.m_groupBody)
                {
                    result = this.m_gameLevel.m_levelData.RemoveItem(gridSpace);
                    if (!result)
                    {
                        Debug.LogError("DetachFromGrid bug");
                        return false;
                    }
                }
                if (space.m_groupBodyCount > 0)
                {
                    space.m_groupBody.Clear();
                }
            }
            else if (space.m_groupType == BubbleGroupType.Group_Chain)
            {
                // For a chain, detaching a body, or a head that still has bodies, dissolves the
                // whole chain: each body loses its head link and the head's body list is cleared.
                // Only this cell is removed.
                if (!space.IsGroupHead || space.m_groupBodyCount > 0)
                {
                    var headBubble = space.m_groupHead.m_gridSpaceUI.m_bubbleEntity;
                    foreach (var gridSpaceDef in headBubble.m_gridSpace.m_groupBody)
                    {
                        gridSpaceDef.m_groupHead = null;
                    }
                    headBubble.m_gridSpace.m_groupBody.Clear();
                }
            }

            // After the branches above, this cell should hold no bodies; if it still does, an
            // error is logged but the detach goes on.
            if (space.m_groupBodyCount > 0)
            {
                Debug.LogError("DetachBubbleFromBoard, bug 2");
            }
            
            result = m_gameLevel.m_levelData.RemoveItem(space);
            if (!result)
            {
                Debug.LogError("DetachFromGrid with error");
                return false;
            }

            var gridSpaceUI = space.m_gridSpaceUI;
            var bubble = gridSpaceUI.m_bubbleEntity;
            this.m_gameLevel.OnLevelRemoveBubble(bubble);
            bubble.OnDetachFromBoard();
            
            // A LinkedListNode has a non-null List only while it is in a list, so only visible
            // containers are taken out.
            if (gridSpaceUI.m_visibleListNode.List != null)
            {
                this.m_gridSpaceUIVisibilityManager.RemoveFromVisibleList(gridSpaceUI);
            }

            if (bubble.m_bubbleGraphic != null)
            {
                //--detach and reset position
                bubble.m_bubbleGraphic.transform.SetParent(gridSpaceUI.transform.parent, false);
                // Reparenting the graphic to the container's parent at the container's local
                // position keeps it drawn where it was after the container goes back to the pool.
                bubble.m_bubbleGraphic.transform.localPosition = gridSpaceUI.transform.localPosition;
            }
            
            gridSpaceUI.OnRecycle();
            this.m_gridSpaceUIPrefabPool.FastDestroy<GridSpaceContainer>(gridSpaceUI);
            return result;
#pragma warning restore 612
        }

        public void HangChainedBubble(BubbleEntity bubble)
        {
            // Members are collected before the detach, because detaching the chain head clears its
            // body list.
            var groupHead = bubble.m_gridSpace.m_groupHead.m_gridSpaceUI.m_bubbleEntity;
            var list = ListPool<BubbleEntity>.Get();
            for (var i = 0; i < groupHead.m_gridSpace.m_groupBody.Count; ++i)
            {
                list.Add(groupHead.m_gridSpace.m_groupBody[i].m_gridSpaceUI.m_bubbleEntity);
            }
            
            list.Add(groupHead);
            // Only the head goes through DetachFromBoard; then every collected member, head
            // included, gets OnBubbleHang.
            groupHead.DetachFromBoard();

            foreach (var bubbleEntity in list)
            {
                bubbleEntity.OnBubbleHang();
            }

            ListPool<BubbleEntity>.Release(list);
        }

        public BubbleEntity CreateChainedBubble(Vector2Int[] pointList, BubbleType.Type type, BubbleColor.Color color = BubbleColor.Color.None)
        {
            if (type != BubbleType.Type.WindMillBubble)
            {
                Debug.LogErrorFormat("type{0} is not support", type);
                return null;
            }
            
            BubbleEntity headBubble = null;
            //--no need to reverse
            for (var i = 0; i < pointList.Length; ++i)
            {
                var p = pointList[i];
                // Points arrive in offset coordinates and are converted to hex points. The first
                // bubble spawned becomes the head, and each later one is added to its body list in
                // array order.
                var p2 = GameUtil.OffsetPointToHexPoint(p);
                
                // Uses SpawnBubbleAtGrid, so chain bubbles are not marked visible here.
                var newbubble = this.SpawnBubbleAtGrid(p2, type, color, BubbleAttrFlagType.None);
                
                if (headBubble == null)
                {
                    headBubble = newbubble;
                }

                if (headBubble != newbubble)
                {
                    headBubble.m_gridSpace.AddGroupBody(newbubble.m_gridSpace);
                }
                
            }
            
            // Height bounds are refreshed once on the head, after all bodies are linked.
            headBubble.m_gridSpaceUI.UpdateHeightBounds();
            return headBubble;
        }
    }
}
