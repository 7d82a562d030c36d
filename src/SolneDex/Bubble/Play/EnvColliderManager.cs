using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The walls around the play area: the side walls follow its edges and the roof follows the
    /// top of the level as it scrolls.
    /// </summary>
    public class EnvColliderManager : MonoBehaviour
    {
        [SerializeField]
        private WallEntity _leftWall;
        [SerializeField]
        private WallEntity _rightWall;
        [SerializeField]
        private WallEntity _roofWall;

        private GameLevel m_gameLevel;

        public bool enableCollision
        {
            set
            {
                _leftWall.m_edgeCollider2D.enabled = value;
                _rightWall.m_edgeCollider2D.enabled = value;
                _roofWall.m_edgeCollider2D.enabled = value;
            }
        }

        void Start()
        {
            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
            CurrentEventManager.Subscribe<OnPlayAreaChangedEvent>(OnPlayAreaChanged);
        }

        void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnPlayAreaChangedEvent>(OnPlayAreaChanged);
        }

        void OnPlayAreaChanged(OnPlayAreaChangedEvent e)
        {
            var area = m_gameLevel.m_playArea;
            // The side walls reach far above the area, so shots cannot leave past the roof.
            float top = area.yMax + area.height;
            SetEdge(_leftWall, new Vector2(area.xMin, area.yMin), new Vector2(area.xMin, top));
            SetEdge(_rightWall, new Vector2(area.xMax, area.yMin), new Vector2(area.xMax, top));
            SetEdge(_roofWall, new Vector2(area.xMin, 0), new Vector2(area.xMax, 0));
        }

        private void SetEdge(WallEntity wall, Vector2 from, Vector2 to)
        {
            wall.transform.position = Vector3.zero;
            wall.m_edgeCollider2D.points = new[] { from, to };
        }

        void LateUpdate()
        {
            if (m_gameLevel.m_cellRowHeight > 0)
            {
                var pos = _roofWall.transform.position;
                _roofWall.transform.position = new Vector3(pos.x, m_gameLevel.RoofBubbleHeightWorld + m_gameLevel.m_cellRowHeight / 2, pos.z);
            }
        }
    }
}
