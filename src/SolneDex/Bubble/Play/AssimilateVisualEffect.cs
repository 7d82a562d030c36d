/*
 * Plays the assimilate skill visual: a dim overlay, three effect entities on rows m_fromTopRow,
 * m_fromTopRow-1 and m_fromTopRow-2, and two skill sounds that slide left and right. OnComplete
 * fires as soon as everything has started, and the effect object returns to its pool one second
 * later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	public class AssimilateVisualEffect : BubbleVisualEffect
	{
		public int m_fromTopRow;
		
		public override void TriggerEffect()
		{
			StartCoroutine(Do());
		}
		
		private IEnumerator Do()
		{
			Transform objectRootTr = this.FindObjectOfTypeInCache<GameEnv>().m_objectRootTr;
			GamePlayScene playScene = GamePlayScene.Instance;
			
			AlphaPlane dimLayer = 
				playScene.m_prefabFactory.CreateEntity<AlphaPlane>(PrefabName.AlphaPlane);
			dimLayer.transform.SetParent(objectRootTr,true);
			dimLayer.PlayAnim(1.0f);
			
			GameFactory entityFactory = CachedMonoBehavior<GameFactory>.Instance;
			AssimilateSkillEffectEntity effect = 
				entityFactory.CreateEntity<AssimilateSkillEffectEntity>(PrefabName.AssimilateSkillEffect);
			{
				// Only the row's y is taken; x 0 under the bubbles-object parent centers the
				// effect horizontally.
				float topPos = playScene.m_gameLevel.CubicToBubblesObjectPosition(new HexPoint(0,m_fromTopRow)).y;
				effect.transform.SetParent(playScene.m_gameEnv.bubblesObjectTr,false);
				effect.transform.localPosition = new Vector3(0,topPos,-3.1f);
			}
			effect.PlayAnimation();
			
			
			
			effect = 
				entityFactory.CreateEntity<AssimilateSkillEffectEntity>(PrefabName.AssimilateSkillEffect);
			{
				float topPos = playScene.m_gameLevel.CubicToBubblesObjectPosition(new HexPoint(0,m_fromTopRow - 1)).y;
				effect.transform.SetParent(playScene.m_gameEnv.bubblesObjectTr,false);
				effect.transform.localPosition = new Vector3(0,topPos,-3.1f);
			}
			effect.PlayAnimation();

			SfxSoundEntity soundLeft = 
				entityFactory.CreateEntity<SfxSoundEntity>(PrefabName.SfxSound);
			soundLeft.transform.SetParent(objectRootTr, false);
			// Both sounds start at the second effect's world position, the one on row
			// m_fromTopRow-1, because effect was reassigned just before.
			soundLeft.transform.position = effect.transform.position;
			// DOLocalMoveX tweens local x to -5 over 0.5 s while the right sound goes to +5,
			// moving the two sound sources apart.
			soundLeft.transform.DOLocalMoveX(-5, 0.5f);
			soundLeft.Play(SolneDex.Bubble.Audio.SfxSoundType.Sfx_Skill_Assimilate );

			SfxSoundEntity soundRight =
				entityFactory.CreateEntity<SfxSoundEntity>(PrefabName.SfxSound);
			soundRight.transform.SetParent(objectRootTr, false);
			soundRight.transform.position = effect.transform.position;
			soundRight.transform.DOLocalMoveX(5, 0.5f);
			soundRight.Play(SolneDex.Bubble.Audio.SfxSoundType.Sfx_Skill_Assimilate);

			effect = 
				entityFactory.CreateEntity<AssimilateSkillEffectEntity>(PrefabName.AssimilateSkillEffect);
			{
				float topPos = playScene.m_gameLevel.CubicToBubblesObjectPosition(new HexPoint(0,m_fromTopRow - 2)).y;
				effect.transform.SetParent(playScene.m_gameEnv.bubblesObjectTr,false);
				effect.transform.localPosition = new Vector3(0,topPos,-3.1f);
			}
			effect.PlayAnimation();
			
			// Listeners learn of completion before the one-second wait, so the remaining animation
			// does not hold them up.
			OnComplete();
			
			yield return new WaitForSeconds(1f);
			PoolExtensions.Despawn(this);
		}
	}
}
