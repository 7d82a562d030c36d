/*
 * Animates windmill bubbles on the game context's windmill-move event. One coroutine spins the
 * windmill sprites, while another carries the bubbles on its chain points one step around the ring
 * over 0.6 s and then rewrites the level grid to match. Events that arrive mid-move only raise
 * m_windmillMoveCount, and the step loop runs until that count reaches zero before clearing
 * m_isWindmillMoving. The context's m_windmillMovingCount stays raised for the whole move.
 */
using UnityEngine;
using System;
using SolneDex.Bubble.Play;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play.Anim
{
	public class WindmillMoveAnimation : MonoBehaviour 
	{
		GameLevel m_gameLevel;
		GridSpaceVisibilityManager m_gridSpaceUIVisibilityManager;

		void Start()
		{
			m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
			m_gridSpaceUIVisibilityManager = CachedMonoBehavior<GridSpaceVisibilityManager>.Instance;

			m_gameLevel.m_gameContext.m_onWindmillMoveEvent += OnWindmillMove;

		}

		void OnWindmillMove(BubbleEntity windmill)
		{	
			// A move already in progress queues another step instead of starting new coroutines;
			// the running neighbor loop consumes the count.
			if(windmill.m_isWindmillMoving)
			{
				windmill.m_windmillMoveCount++;
				return;
			}
			
			windmill.m_isWindmillMoving = true;
			windmill.m_windmillMoveCount = 1;
			StartCoroutine(RotateWindmillCoroutine(windmill));
			StartCoroutine(RotateWindmillNeigborCoroutine(windmill));
		}

		void RotationWindMill(BubbleEntity windmill,float angle)
		{
			if (windmill.m_gridSpaceUI == null)
				return;

			windmill.m_gridSpaceUI.m_cachedTr.localRotation = Quaternion.Euler (0,0,angle);
		}

		IEnumerator RotateWindmillCoroutine(BubbleEntity windmill)
		{
			const float maxSpeed = 5f;
			const float minSpeed = 1f;
			
			float curSpeed = minSpeed;
			float curAngle = 0;
			float rotationTime = 0;
			
			while(true){

				if(windmill.m_gridSpace == null || windmill.m_isPendingDestroy || windmill.m_isDropping) {
					break;
				}
				
				rotationTime += Time.deltaTime;
				// Speed ramps from 1 to 5 turns per second over the first 0.2 s, since
				// rotationTime*5 reaches 1 there, after which Lerp clamps at 5.
				curSpeed = Mathf.Lerp(minSpeed,maxSpeed,rotationTime*5);
				if(windmill.m_isWindmillMoving)
				{
					curAngle += 360*curSpeed * Time.deltaTime;
				} 
				else
				{
					// Once the move ends the angle snaps back to zero, which lets the exit check
					// below stop the loop on the same frame.
					curAngle = 0;
				}
				foreach(var gridspace in windmill.m_gridSpace.m_groupBody)
				{
					RotationWindMill(gridspace.m_gridSpaceUI.m_bubbleEntity,curAngle);
				}
				
				RotationWindMill(windmill.m_gridSpaceUI.m_bubbleEntity,curAngle);

				if(windmill.m_isWindmillMoving == false && curAngle == 0)
				{
					break;
				}
				yield return null;
			}
		}

		void MoveNeighborBubble(BubbleEntity bubble,Vector2 pos,float t)
		{
			if(bubble.m_gridSpace.m_groupType != BubbleGroupType.Single)
			{
				Debug.LogError("bug");
			}
			pos = bubble.m_gridSpaceUI.m_cachedTr.parent.InverseTransformPoint(pos);
			if(bubble.m_bubbleGraphic != null)
			{
				bubble.m_gridSpaceUI.m_visualPosition = pos;
				bubble.m_gridSpaceUI.m_bubbleAnchor.m_targetPosition = pos;
			}
			else
			{
				bubble.m_gridSpaceUI.m_cachedTr.localPosition = pos;
			}

		}
		
		IEnumerator RotateWindmillNeigborCoroutine(BubbleEntity windmill)
		{
			// The ring is copied into a new list, so every step walks the points captured at the
			// start.
			List<HexPoint> chainPoint = new List<HexPoint>();
			chainPoint.AddRange(windmill.m_chainPoint);

			m_gameLevel.m_gameContext.m_windmillMovingCount ++;

			float duration = 0.6f;
			while(windmill.m_windmillMoveCount > 0)
			{
				float curTime = 0;
				bool swapPos = false;
				while(true)
				{
					curTime = Mathf.Clamp(curTime,0,duration);
					float t = curTime/duration;
					for(int i =0;i<chainPoint.Count;i++)
					{
						HexPoint p = chainPoint[i];
						BubbleEntity bubble = m_gameLevel.m_levelData.GetItem(p).GetBubbleEntity();
						if(bubble == null)
							continue;

						HexPoint nextPoint;
						// Each bubble moves toward the next point and the last wraps to the first,
						// so with points A, B, C the bubble at A goes to B, B to C and C to A.
						if(i + 1 < chainPoint.Count)
						{
							nextPoint = chainPoint[i + 1];
						} else {
							nextPoint = chainPoint[0];
						}

						Vector2 fromPos = m_gameLevel.CubicToWorldPosition(p);
						Vector2 nextPos = m_gameLevel.CubicToWorldPosition(nextPoint);

						Vector2 pos = Vector2.Lerp(fromPos,nextPos,t);

						MoveNeighborBubble(bubble,pos,t);
					}
					if(curTime >= duration)
					{
						if(swapPos == false)
						{
							swapPos = true;
							// The swap carries the previous slot's space forward, starting with
							// the last slot's: with A, B, C holding a, b, c the result is A=c,
							// B=a, C=b, matching the visual step.
							GridSpaceDef lastGridspace = m_gameLevel.m_levelData.GetItem(chainPoint[chainPoint.Count-1]);
							for(int i =0;i<chainPoint.Count;i++)
							{
								HexPoint p = chainPoint[i];
								GridSpaceDef curGridspace = m_gameLevel.m_levelData.GetItem(p);
							
								if(curGridspace == null && lastGridspace == null)
									continue;

								if(!m_gameLevel.m_levelData.ReplaceItem(p,lastGridspace))
								{
									Debug.LogError("Swap fail");
								}
							
								if(lastGridspace != null)
								{
									// The moved space's hex point, position, anchor target and
									// visibility are refreshed, and its transform snaps to the new
									// visual position with z kept, so the next step starts from
									// the grid slot.
									lastGridspace.m_hexPoint = p;
									lastGridspace.m_gridSpaceUI.UpdatePosition();
									lastGridspace.m_gridSpaceUI.m_bubbleAnchor.m_targetPosition = lastGridspace.m_gridSpaceUI.m_visualPosition;
									m_gridSpaceUIVisibilityManager.UpdateGridSpaceUIVisibility(lastGridspace.m_gridSpaceUI);

									//update visual pos
									Vector3 pos = lastGridspace.m_gridSpaceUI.m_cachedTr.localPosition;
									Vector3 targetPos = lastGridspace.m_gridSpaceUI.m_visualPosition;
									targetPos.z = pos.z;
									lastGridspace.m_gridSpaceUI.m_cachedTr.localPosition = targetPos;
								}
								lastGridspace = curGridspace;
							}
						}
						break;
					}
					curTime += Time.deltaTime;
					yield return null;
				}
				yield return null;
				windmill.m_windmillMoveCount--;
				m_gameLevel.m_gameContext.m_levelIsDirty = true;
			}


			windmill.m_isWindmillMoving = false;
			m_gameLevel.m_gameContext.m_windmillMovingCount --;
		}
	}
}
