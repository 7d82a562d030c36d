/*
 * A pooled balloon that stays frozen after spawning until ReleaseBalloon turns on physics and its
 * per-step force. It then despawns itself once it rises above m_despawnHeight, and SetColor loads
 * its sprite from Resources by color.
 */
using UnityEngine;

namespace SolneDex.Bubble
{
	public class BalloonEntity : EntityBase
	{
		[SerializeField]
		SpriteRenderer _spriteRender;
		
		[SerializeField]
		Rigidbody2D _rigidBody2d;
		
		[SerializeField]
		Vector2 _constantForce;
		
		[HideInInspector]
		public float m_despawnHeight = 10f;
		
		public enum Color
		{
			Blue,
			Yellow,
			Green,
		}
		       	
		public Rigidbody2D m_rigidBody2d
		{
			get
			{
				return _rigidBody2d;
			}
		}
		
		protected override void Awake()
		{
			base.Awake();
		}
		
		public override void OnSpawn()
		{
			base.OnSpawn();
			// A kinematic body plus a disabled component keeps the balloon still: while enabled is
			// false FixedUpdate does not run, so no constant force is applied until release.
			_rigidBody2d.isKinematic = true;
			enabled = false;
		}
		
		public override void OnDespawn()
		{
			base.OnDespawn();
			_spriteRender.sprite = null;
		}
		
		public void ReleaseBalloon()
		{
			_rigidBody2d.isKinematic = false;
			enabled = true;
		}
		
		static string ColorToSpriteName(Color c)
		{
			switch(c)
			{
			case Color.Blue:
				return "BalloonBlue";
			case Color.Green:
				return "BalloonGreen";
			case Color.Yellow:
				return "BalloonYellow";
			}
			
			return null;
		}
		
		static Sprite GetSpriteByColor(Color c)
		{
			string spriteName = ColorToSpriteName(c);
			// Loads from a Resources path such as Sprites/BalloonBlue for Color.Blue.
			return Resources.Load<Sprite>("Sprites/" + spriteName);
		}
		
		public void SetColor(Color c)
		{
			Sprite s = GetSpriteByColor(c);
			_spriteRender.sprite = s;
		}

		void FixedUpdate()
		{
			_rigidBody2d.AddRelativeForce(_constantForce);
			
			if(transform.position.y > m_despawnHeight)
			{
				this.Despawn();
			}
		}

	}
}
