/*
 * Pulls a Transform toward a target point with a soft spring constraint. Each Tick builds the
 * spring coefficients, runs one velocity solve with the accumulated impulse clamped by maxForce,
 * adds the external force, applies drag and moves the Transform. Setting the target, velocity or
 * force wakes it up. It sleeps once its speed stays under 0.01 for 0.5 s. Reset must run before
 * Tick, because it caches the bubbles root that the target position is relative to.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class BubbleAnchor : MonoBehaviour
	{
		public float maxForce;
		public float frequencyHz;
		public float dampingRatio;

		private float m_gamma;
		private float m_beta;
		private Vector2 m_C;
		private Vector2 m_impulse;

		private Vector2 _targetPosition;

		/// <summary>
		/// Stored in the local space of the cached bubbles root and converted to world space in
		/// CurTargetPosition.
		/// </summary>
		public Vector2 m_targetPosition
		{
			get { return _targetPosition; }
			set
			{
				_targetPosition = value;
				m_isSleep = false;
			}
		}

		private float m_invMass = 1.0f;
		private Matrix2x2 m_massMat = new Matrix2x2();

		public Vector2 m_velocity
		{
			get { return _velocity; }
			set
			{
				_velocity = value;
				m_isSleep = false;
			}
		}

		public Vector2 m_force
		{
			get { return _force; }
			set
			{
				_force = value;
				m_isSleep = false;
			}
		}

		public bool m_enableAnchor { get; set; }
		public Transform m_targetTr { get; set; }

		private Transform m_cachedBubbleObjectTr;
		private float m_sleepTime;

		private void Awake()
		{
			m_enableAnchor = true;
		}

		private Vector2 CurTargetPosition()
		{
			return m_cachedBubbleObjectTr.TransformPoint(_targetPosition);
		}

		/// <summary>
		/// Puts the anchor to sleep until a setter or OnEnable wakes it. It also clears the
		/// accumulated impulse, so the next use does not warm-start from the old one.
		/// </summary>
		internal void Reset()
		{
			m_isSleep = true;
			_force = Vector2.zero;
			_velocity = Vector2.zero;
			m_impulse = Vector2.zero;
			m_cachedBubbleObjectTr = GamePlayScene.Instance.m_gameEnv.bubblesObjectTr;
		}

		private Vector2 _velocity;
		private Vector2 _force;
		private bool m_isSleep;

		/// <summary>
		/// omega is the angular frequency, d the damping coefficient and k the stiffness. gamma =
		/// 1/(dt(d + dt·k)) softens the constraint, and beta = dt·k·gamma scales the position error
		/// into a velocity bias. With mass 1, dampingRatio 0 and dt 0.02, beta = k/(dt·k) = 50.
		/// </summary>
		public void InitVelocityConstraints(ref Vector2 position, ref Vector2 velocity, float dt)
		{
			var vPos = position;
			var vVel = velocity;

			var mass = 1.0f / m_invMass;

			var omega = 2.0f * Mathf.PI * frequencyHz;
			var d = 2.0f * mass * dampingRatio * omega;
			var k = mass * omega * omega;

			m_gamma = dt * (d + dt * k);

			// When frequencyHz is 0, gamma stays 0, which avoids dividing by zero.
			if (m_gamma != 0.0f)
			{
				m_gamma = 1.0f / m_gamma;
			}

			m_beta = dt * k * m_gamma;

			m_massMat.ex.x = m_invMass + m_gamma;
			m_massMat.ex.y = 0.0f;
			m_massMat.ey.x = m_massMat.ex.y;
			m_massMat.ey.y = m_invMass + m_gamma;

			m_massMat = m_massMat.GetInverse();

			m_C = (vPos) - CurTargetPosition();
			m_C *= m_beta;

			// Warm start: the impulse accumulated over earlier ticks is applied again before
			// solving.
			vVel += m_invMass * m_impulse;

			velocity = vVel;
		}

		/// <summary>
		/// Solves for the impulse that cancels velocity plus bias plus softness. The total impulse
		/// is clamped to dt·maxForce, and only the change from the previous total is added to the
		/// velocity.
		/// </summary>
		public void SolveVelocityConstraints(ref Vector2 velocity, float dt)
		{
			var vVel = velocity;

			var Cdot = vVel;

			var impulse = m_massMat.Mul(-(Cdot + m_C + m_gamma * m_impulse));

			var oldImpulse = m_impulse;
			m_impulse += impulse;

			var maxForce = (dt * this.maxForce);

			if (m_impulse.sqrMagnitude > maxForce * maxForce)
			{
				m_impulse *= maxForce / m_impulse.magnitude;
			}

			impulse = m_impulse - oldImpulse;

			vVel += m_invMass * impulse;

			velocity = vVel;
		}

		public void Tick(float dt)
		{
			if (m_isSleep || m_targetTr == null)
			{
				return;
			}
			if (m_enableAnchor)
			{
				Vector2 vPos = m_targetTr.position;
				InitVelocityConstraints(ref vPos, ref _velocity, dt);
				for (var i = 0; i < 1; i++)
				{
					SolveVelocityConstraints(ref _velocity, dt);
				}
			}

			_velocity += dt * m_force;
			// Linear drag. At dt 0.02 the velocity is scaled by 1/1.002, about 0.998.
			_velocity *= 1.0f / (1.0f + dt * 0.1f);

			if (_velocity.sqrMagnitude < 0.0001f)
			{
				m_sleepTime += dt;
			}
			else
			{
				m_sleepTime = 0;
				var mv = (Vector3) (_velocity * dt);
				m_targetTr.position += mv;
			}
			if (m_sleepTime >= 0.5f)
			{
				m_isSleep = true;
			}
			// Force is consumed each tick, so callers must set it again every step.
			_force = Vector2.zero;
		}

		private void OnEnable()
		{
			m_isSleep = false;
		}
	}
}
