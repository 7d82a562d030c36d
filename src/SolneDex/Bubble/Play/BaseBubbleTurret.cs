/*
 * Base for the aim turret: it exposes touch and drag state and the shooting direction, which
 * starts straight up, and leaves the bounds and the shoot animation to subclasses.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public abstract class BaseBubbleTurret : MonoBehaviour
	{
		public Vector2 m_touchPos{get;protected set;}

		public float m_touchAngle{get;protected set;}
		public bool m_isValidDrag{get;protected set;}

		public float m_shooterAngle{get;protected set;}

		public Vector2 m_shooterDir
		{
			get
			{
				return _shooterDir;
			}
		}

		public bool m_isDraging{get;protected set;}

		public bool m_isTouchDown{get;protected set;}

		protected bool _isPressInSwapArea;
		protected bool _isReleaseInSwapArea;
		protected Vector2 _shooterDir = Vector2.up;

		public abstract Bounds GetLocalBounds();

		public abstract Bounds GetWorldBounds();

		public abstract void PlayShootAnim();
	}
}
