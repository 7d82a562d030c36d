/*
 * Releases three balloons, blue, green and yellow, from m_spawnPosition under m_parent, each
 * pushed by a unit impulse up-left, straight up or up-right. It then reports completion and
 * returns to the pool half a second later, while the balloons rise and despawn on their own.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class BalloonVisualEffect : BubbleVisualEffect
	{
		[HideInInspector]
		public Vector2 m_spawnPosition;
		
		[HideInInspector]
		public Transform m_parent;
		
		public override void OnDespawn()
		{
			base.OnDespawn();
			m_parent = null;
		}
		
		public override void TriggerEffect()
		{
			StartCoroutine(Do());
		}
		
		private IEnumerator Do()
		{
			GameFactory entityFactory = CachedMonoBehavior<GameFactory>.Instance;
			
			BalloonEntity ballonBlue = entityFactory.CreateEntity<BalloonEntity>(PrefabName.Balloon);
			ballonBlue.SetColor(BalloonEntity.Color.Blue);
			ballonBlue.transform.SetParent(m_parent,false);
			// World position is set after parenting, so m_spawnPosition is treated as a world
			// point whatever the parent.
			ballonBlue.transform.position = m_spawnPosition;
			
			BalloonEntity ballonGreen = entityFactory.CreateEntity<BalloonEntity>(PrefabName.Balloon);
			ballonGreen.SetColor(BalloonEntity.Color.Green);
			ballonGreen.transform.SetParent(m_parent,false);
			ballonGreen.transform.position = m_spawnPosition;
			
			BalloonEntity ballonYellow = entityFactory.CreateEntity<BalloonEntity>(PrefabName.Balloon);
			ballonYellow.SetColor(BalloonEntity.Color.Yellow);
			ballonYellow.transform.SetParent(m_parent,false);
			ballonYellow.transform.position = m_spawnPosition;
			
			// Release has to come before the impulses, because a kinematic body ignores added
			// forces.
			ballonBlue.ReleaseBalloon();
			ballonGreen.ReleaseBalloon();
			ballonYellow.ReleaseBalloon();
			
			ballonBlue.m_rigidBody2d.AddRelativeForce(new Vector2(-2.0f,1.0f).normalized*1.0f, ForceMode2D.Impulse);
			ballonGreen.m_rigidBody2d.AddRelativeForce(new Vector2(0.0f,1.0f).normalized*1.0f, ForceMode2D.Impulse);
			ballonYellow.m_rigidBody2d.AddRelativeForce(new Vector2(2.0f,1.0f).normalized*1.0f, ForceMode2D.Impulse);
			
			OnComplete();
			
			yield return new WaitForSeconds(0.5f);
			PoolExtensions.Despawn(this);
		}
	}
}
