/*
 * Flies m_awardCount award entities from random spots around m_spawnPosition along a curved path
 * to m_destinationPosition, optionally under a dim overlay. Each arrival either raises
 * m_onAwardReachEvent or, when nothing is subscribed, tells the bubble shooter to drop an award
 * bubble; the entity is then removed and despawned. Do waits until the list is empty before
 * signalling completion and returning to the pool. OnSpawn clears subscribers and re-enables the
 * dim.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Dest.Math;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class AwardBubbleVisualEffect : BubbleVisualEffect
	{
		public Vector2 m_destinationPosition;
		public Vector2 m_spawnPosition;
		public float m_spawnRadius;
		public int m_awardCount;
		
		[SerializeField]
		private float _speed;
		
		[SerializeField]
		private float _speedVariant;

		public event Action<AwardEffectEntity> m_onAwardReachEvent;

		protected GamePlayScene _playScene;
		private List<AwardEffectEntity> _awardEntityList = new List<AwardEffectEntity>();

		public bool m_enableDim;


		public override void TriggerEffect()
		{
			StartCoroutine(Do());
		}

		public override void OnSpawn()
		{
			base.OnSpawn();
			_playScene = GamePlayScene.Instance;
            m_onAwardReachEvent = null;
		    m_enableDim = true;
		}

		protected virtual void OnAwardReachPos(AwardEffectEntity entity)
		{
			if (m_onAwardReachEvent == null)
			{
				_playScene.bubbleShooter.OnDropAwardBubble();
			}
			else
			{
				m_onAwardReachEvent(entity);
			}
			
			_awardEntityList.Remove(entity);
			entity.Despawn();
		}

		void PlayPathAnim(AwardEffectEntity entity,Vector3[] paths)
		{
			AwardEffectEntity e = entity;
			// The speed is _speed plus a random offset within ±_speedVariant and is speed-based,
			// so the entities arrive at staggered times.
			entity.transform
				.DOPath(paths,_speed + Rand.Instance.NextFloat(-_speedVariant,_speedVariant),PathType.CatmullRom)
				.SetSpeedBased()
				.OnComplete(()=>OnAwardReachPos(e))
				.SetEase(Ease.InSine);
		}

		protected virtual IEnumerator Do()
		{
			GamePlayScene playScene = GamePlayScene.Instance;
			Transform objectRootTr = this.FindObjectOfTypeInCache<GameEnv>().m_objectRootTr;

			if (m_enableDim)
			{
				AlphaPlane dimLayer = 
					playScene.m_prefabFactory.CreateEntity<AlphaPlane>(PrefabName.AlphaPlane);
				dimLayer.transform.SetParent(objectRootTr,true);
				dimLayer.Init(this.FindObjectOfTypeInCache<GamePlayUIManager>().m_gameCamera);
				dimLayer.PlayAnim(1.0f);
			}

			float z = -3.1f;
			
			float awardRadius = 0.3f;
			float curLenght = 0;
			for(int i = 0; i < m_awardCount; ++i)
			{
				AwardEffectEntity entity = _playScene.m_prefabFactory.CreateEntity<AwardEffectEntity>(PrefabName.AwardEffect);
				entity.transform.SetParent(objectRootTr,false);
				// Entities get splineLenght 0, -0.6, -1.2 and so on, two award radii apart.
				entity.splineLenght = curLenght;
				curLenght -= awardRadius * 2f;
				entity.gameObject.SetActive(true);
				Vector2 pos = Rand.Instance.InCircle(m_spawnRadius) + m_spawnPosition;
				entity.transform.position = new Vector3(pos.x,pos.y,z);
				_awardEntityList.Add(entity);
			}
			
			// The middle waypoint sits a third of the way from the destination toward the spawn in
			// y; for example, spawn y 6 and destination y 0 give y 2.
			float tmpY = m_destinationPosition.y + (m_spawnPosition.y - m_destinationPosition.y)/3.0f;
			Vector3 pos2;
			// Unless the spawn is at least 1.5 to the right of the destination, the waypoint x
			// becomes ±1.5 on the spawn's side; Mathf.Sign gives 1 for x 0, so a centered spawn
			// uses +1.5.
			if(m_spawnPosition.x - m_destinationPosition.x < 1.5f)
			{
				float tmpX = Mathf.Sign(m_spawnPosition.x)*1.5f;
				pos2 = new Vector3(tmpX,tmpY,z);
			}else{
				 pos2 = new Vector3(m_spawnPosition.x,tmpY,z);
			}
			
			for(int i = 0; i < _awardEntityList.Count; ++i)
			{
				AwardEffectEntity entity = _awardEntityList[i];
				Vector3 pos1 = entity.transform.position;
				Vector3[] paths = { pos1, pos2, m_destinationPosition};
				PlayPathAnim(entity,paths);
			}
			
			while(_awardEntityList.Count > 0)
			{
				yield return null;
			}
			
			OnComplete();
			
			yield return new WaitForSeconds(0.1f);
			PoolExtensions.Despawn(this);
		}
	}
}
