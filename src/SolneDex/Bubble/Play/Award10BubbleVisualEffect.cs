/*
 * Opens the award effect with a large 10 badge that grows and shrinks near the top of the play
 * area. It then runs the base award flight, reusing its own dim layer.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
	public class Award10BubbleVisualEffect : AwardBubbleVisualEffect
	{
		[SerializeField]
		SpriteRenderer _spriteRender_10;

		protected override IEnumerator Do()
		{
			GamePlayScene playScene = GamePlayScene.Instance;
			Transform objectRootTr = this.FindObjectOfTypeInCache<GameEnv>().m_objectRootTr;
			
			AlphaPlane dimLayer = 
				playScene.m_prefabFactory.CreateEntity<AlphaPlane>(PrefabName.AlphaPlane);
			dimLayer.transform.SetParent(objectRootTr,true);
			dimLayer.Init(this.FindObjectOfTypeInCache<GamePlayUIManager>().m_gameCamera);
			dimLayer.PlayAnim(1.0f);

			_spriteRender_10.enabled = false;
			yield return new WaitForSeconds(0.2f);
			_spriteRender_10.enabled = true;

			// The spawn point sits 2 units below the play area's top at x 0, and the base flight
			// spawns its awards around it.
			float top = playScene.m_gameLevel.m_playArea.yMax - 2;
			m_spawnPosition = new Vector2(0,top);
				
			transform.position = new Vector3(m_spawnPosition.x,m_spawnPosition.y,-3.2f);
			_spriteRender_10.transform.localScale = new Vector2(0.5f,0.5f);
			Tweener tween1 = _spriteRender_10.transform.DOScale(1.4f,1);
			Tweener tween2 = _spriteRender_10.transform.DOScale(0,0.5f).SetEase(Ease.InSine);
			// Scale goes from 0.5 to 1.4 in 1 s, holds 0.5 s, then shrinks to 0 in 0.5 s; only the
			// first second is waited before the flight begins.
			DOTween.Sequence().Append(tween1).AppendInterval(0.5f).Append(tween2);

			yield return new WaitForSeconds(1);

			// Its own dim layer is already up, so the base effect adds none.
			m_enableDim = false;
			yield return StartCoroutine(base.Do());

		}

	}
}
