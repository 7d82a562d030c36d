/*
 * Marks one level on the map. MapEpisodeManager.SetupLevel fills m_levelItemInfo and m_mapEpisode,
 * and m_ui holds the pooled icon while one exists and null otherwise. The editor gizmo is a red
 * sphere of radius 0.2 drawn one unit further along z.
 */
using SolneDex.Bubble.Level;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    public class MapLevelItem : MonoBehaviour
    {
        public int                             m_levelName;
        public LevelItemInfo                   m_levelItemInfo;
        public MapEpisode                      m_mapEpisode;

        public UIMapLevelItem                  m_ui;

        public bool                            m_showGizmos = true;

        /// <summary>
        /// When left null, this is filled from transform on the first read of m_cacheTr.
        /// </summary>
        public Transform                        _cacheTr;
        public Transform                        m_cacheTr
        {
            get
            {
                if (_cacheTr == null)
                {
                    _cacheTr = transform;
                }
                return _cacheTr;
            }
        }

        public void OnDrawGizmos()
        {
            if (!m_showGizmos)
            {
                return;
            }
            Gizmos.color = Color.red;
            var position = transform.position;
            position.z += 1;
            Gizmos.DrawSphere(position, 0.2f);
        }
    }
}
