/*
 * Plays a lightning strike at the originator. It spawns an explosion particle and sound at the
 * originator's position, fades an alpha plane over the game camera, and places a thunder particle
 * on a side edge of the play area, rotated ±90 degrees. A sound entity tweens 8 units along local
 * x. Completion is reported right after spawning, and the effect despawns itself 0.5 s later.
 */
using System.Collections;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class LightningVisualEffect : BubbleVisualEffect
	{
		[HideInInspector]
		public Vector2 m_targetPosition;

		[HideInInspector]
		public Vector2 m_fromPosition;

		[HideInInspector]
		public GameObject m_originatorObject;

		[HideInInspector]
		public Vector3 m_originatorPosition;

		/// <summary>
		/// Clears the originator so a pooled instance never reuses the object from its previous
		/// spawn.
		/// </summary>
		public override void OnSpawn()
		{
			m_originatorObject = null;
			base.OnSpawn();
		}

		public override void TriggerEffect()
		{
			StartCoroutine(Do());
		}

		private IEnumerator Do()
		{
			// Falls back to the stored position when no originator object is set.
			var gamePos = m_originatorObject != null ? m_originatorObject.transform.position : m_originatorPosition;
			var playScene = GamePlayScene.Instance;
			var gameEnv = this.FindObjectOfTypeInCache<GameEnv>();

			var particleBurstPrefab = playScene.m_prefabFactory.m_particleLighteningExplodePrefab;
			var particleExplode = particleBurstPrefab.SpawnEntity<ParticleEntity>();
			particleExplode.transform.SetParent(playScene.m_gameEnv.m_particleRootTr, false);
			// Both particles use a fixed z of -3.1. Only x and y come from the originator.
			particleExplode.transform.position = new Vector3(gamePos.x, gamePos.y, -3.1f);

			AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Lightning, particleExplode.gameObject);

			var alphaPlane = playScene.m_prefabFactory.CreateEntity<AlphaPlane>(PrefabName.AlphaPlane);
			alphaPlane.transform.SetParent(gameEnv.m_objectRootTr, true);
			alphaPlane.Init(this.FindObjectOfTypeInCache<GamePlayUIManager>().m_gameCamera);
			alphaPlane.PlayAnim(0.8f);

			var particalThunderPrefab = playScene.m_prefabFactory.m_particleThunderPrefab;
			var particalThunder = particalThunderPrefab.SpawnEntity<ParticleEntity>();
			particalThunder.transform.SetParent(gameEnv.m_particleRootTr, false);
			var angle = Vector3.zero;

			// The side is picked by the sign of the originator's x. Negative x uses the left edge
			// xMin with -90 degrees. Zero or positive x uses xMax with 90 degrees.
			if (gamePos.x < 0)
			{
				angle.z = -90;
				gamePos.x = playScene.m_gameLevel.m_playArea.xMin;
			}
			else
			{
				angle.z = 90;
				gamePos.x = playScene.m_gameLevel.m_playArea.xMax;
			}

			particalThunder.transform.position = new Vector3(gamePos.x, gamePos.y, -3.1f);
			particalThunder.transform.rotation = Quaternion.Euler(angle);

			var sfx = playScene.m_prefabFactory.CreateEntity<SfxSoundEntity>(PrefabName.SfxSound);
			sfx.transform.SetParent(gameEnv.m_objectRootTr, false);
			sfx.transform.position = gamePos;
			// Moves the sound 8 units along local x, in the direction opposite to the sign of the
			// edge x it was placed at.
			sfx.transform.DOLocalMoveX(sfx.transform.localPosition.x - Mathf.Sign(gamePos.x) * 8, 0.5f);
			sfx.Play(SfxSoundType.Sfx_Lightning, sfx.gameObject);
			// Reported before the wait, so callers continue while the visuals play out.
			OnComplete();

			yield return new WaitForSeconds(0.5f);
			this.Despawn();
		}
	}
}
