/*
 * Runs the standard flight step. Each half step moves the bubble, processes the bubbles it
 * touched, and ends the flight on reaching the ground, a special bubble above the visible top, the
 * hidden grid rows, a remaining bubble hit, or a wall it can't bounce off. A fire bubble processes
 * hit bubbles that pass CanBubbleBlockFireBubble and stops on the others. Other bubbles process
 * only EmptyBubble hits. A fire bubble ends on its first wall bounce, while other bubbles bounce
 * without limit.
 */
using System;
using System.Collections.Generic;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex.Bubble.Play.Movement
{
	public class StandardBubbleAmmoMovement : BubbleAmmoMovement
	{
		private int m_wallReflectCount;

		protected override void OnStartShoot()
		{
			base.OnStartShoot();
			if (m_bubbleEntity.m_bubbleType == BubbleType.Type.FireBubble)
			{
				m_wallReflectCount = 0;
			}
			else
			{
				m_wallReflectCount = -1;
			}
		}

		/// <summary>
		/// Never applies in WHEEL mode or below the top visible row. At or above that row, an
		/// occupied previous cell marks the position invalid. Otherwise, an occupied current cell
		/// settles the bubble in the previous cell. Either case returns true to end the flight.
		/// </summary>
		protected bool UpdateRegularBubbleOnInvisibleAttach()
		{
			if (m_gameMode.m_modeType == GameModeType.WHEEL)
			{
				return false;
			}

			var visibleTopHex = m_gridSpaceUIVisibilityManager.m_curTopVisibleHeight;
			if (m_curHextPoint.Y < visibleTopHex)
			{
				return false;
			}

			var lastDef = m_gameLevel.m_levelData.GetItem(m_lastHexPoint);

			if (lastDef != null)
			{
				OnBubbleInInvalidPosition();
				return true;
			}

			var curDef = m_gameLevel.m_levelData.GetItem(m_curHextPoint);
			if (curDef != null)
			{
				OnBubbleFoundValidPosition(m_lastHexPoint);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Walls always clamp the move. Bubble hits clamp only when some hit bubble is one the shot
		/// does not process, so processed bubbles let the shot continue through.
		/// </summary>
		protected override bool ShouldClampMoveOnCollision()
		{
			if (m_hitWall != null)
			{
				return true;
			}
			if (m_bubbleEntity.m_bubbleType == BubbleType.Type.FireBubble)
			{
				for (var i = 0; i < m_hitBubbleList.Count; i++)
				{
					var b = m_hitBubbleList[i];
					if (!BubbleUtility.CanBubbleBlockFireBubble(b.m_bubbleType))
					{
						return true;
					}
				}
			}
			else
			{
				for (var i = 0; i < m_hitBubbleList.Count; i++)
				{
					var b = m_hitBubbleList[i];
					if (b.m_bubbleType != BubbleType.Type.EmptyBubble)
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool DestroyHitBubble()
		{
			if (m_hitBubble == null)
			{
				return true;
			}

			var ret = true;
			// Processed bubbles are collected in a pooled list first, so m_hitBubbleList is not
			// modified while it is being iterated.
			var emptyLst = ListPool<BubbleEntity>.Get();
			for (var i = 0; i < m_hitBubbleList.Count; i++)
			{
				var b = m_hitBubbleList[i];
				if (m_bubbleEntity.m_bubbleType == BubbleType.Type.FireBubble)
				{
					if (!BubbleUtility.CanBubbleBlockFireBubble(b.m_bubbleType))
					{
						ret = false;
						continue;
					}
				}
				else
				{
					if (b.m_bubbleType != BubbleType.Type.EmptyBubble)
					{
						continue;
					}
				}

				if (!b.m_isAlive)
				{
					continue;
				}
				m_gameLevel.m_gameContext.BlockHang(0.1f);
				b.OnHitByPlayerBubble(m_bubbleEntity);
				if (b.m_isAlive)
				{
					this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowMatchAnimation(b, 0);
				}
				emptyLst.Add(b);
			}
			for (var i = 0; i < emptyLst.Count; i++)
			{
				m_hitBubbleList.Remove(emptyLst[i]);
			}
			ListPool<BubbleEntity>.Release(emptyLst);
			// If the primary hit died, the next remaining hit is promoted, or the hit is cleared
			// so the shot keeps flying.
			if (m_hitBubble != null && !m_hitBubble.m_isAlive)
			{
				if (m_hitBubbleList.Count > 0)
				{
					m_hitBubble = m_hitBubbleList[0];
				}
				else
				{
					m_hitBubble = null;
				}
			}
			return ret;
		}

		protected override void UpdateBubbleMove(float dt)
		{
			MoveAndUpdateCollision(dt);
			UpdateCurrentHexPoint();

			if (IsHitGround())
			{
				FinishShoot();
				return;
			}
			// Only the fire bubble ends on a blocking hit here. For other types the result is
			// ignored, and m_hitBubble decides below.
			if (m_bubbleEntity.m_bubbleType == BubbleType.Type.FireBubble)
			{
				if (!DestroyHitBubble())
				{
					FinishShoot();
					return;
				}
			}
			else
			{
				DestroyHitBubble();
			}

			if (IsSpecialBubbleHitTopFloor())
			{
				FinishShoot();
				return;
			}
			if (UpdateRegularBubbleOnInvisibleAttach())
			{
				FinishShoot();
				return;
			}

			if (m_hitWall == null && m_hitBubble == null)
			{
				return;
			}

			if (m_hitBubble != null)
			{
				FinishShoot();
				return;
			}

			// A count of 0 (fire bubble) ends the shot on its first bounce. A count of -1 never
			// ends the shot.
			if (DoWallReflection())
			{
				if (m_wallReflectCount == 0)
				{
					FinishShoot();
				}
				else if (m_wallReflectCount > 0)
				{
					--m_wallReflectCount;
				}
				return;
			}

			// The wall could not bounce or no normal was found, so the shot stops at the wall.
			if (m_hitWall != null)
			{
				FinishShoot();
				return;
			}
		}
	}
}
