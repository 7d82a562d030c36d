/*
 * Places the map character on a level item's position in map-content space, either instantly or
 * with a speed-based tween. Callers such as the scene's entry coroutine can poll m_isMoving to
 * wait for arrival. Start must run first to cache the episode manager and the map content.
 */
using DG.Tweening;
using SolneDex.Bubble.LevelSceneNS.Map;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS
{
	public class MapCharacter : MonoBehaviour 
	{
		public UIMapCharacter m_uiCharacter;
		public bool m_isMoving{  get; private set; }

		MapEpisodeManager m_episodeManager;
		MapLevelItem m_currentLevelItem = null;
		MapContent m_mapContent;

		void Start()
		{
			m_episodeManager = this.FindObjectOfTypeInCache<MapEpisodeManager>();
			m_mapContent = this.FindObjectOfTypeInCache<MapContent>();
			m_isMoving = false;
		}

		public void SpawnCharacterAt(int levelName)
		{
			m_currentLevelItem = null;
			m_uiCharacter.gameObject.SetActive(true);
			MoveCharacterToLevel(levelName, true);
		}

		public void MoveCharacterToLevel(int levelName, bool instant)
		{
			MapLevelItem levelItem = m_episodeManager.GetMapLevelItem(levelName);
			Vector3 pos = m_mapContent.m_cacheTr.InverseTransformPoint(levelItem.m_cacheTr.position);
			// z is zeroed so the character stays on the content's plane.
			pos.z = 0;
			m_currentLevelItem = levelItem;
			if(instant)
			{
				m_uiCharacter.transform.localPosition = pos;
			}
			else
			{
				m_isMoving = true;
				// With SetSpeedBased, 1f is a speed rather than a duration, so longer moves take
				// longer. m_isMoving clears only when the tween completes.
				m_uiCharacter.transform.DOLocalMove(pos,1f, false).SetSpeedBased().OnComplete(()=>
				{
					m_isMoving =false;
				}).SetEase(Ease.OutBack);
			}
		}
	}

}
