/*
 * Builds the key points that the aiming drawer reads. A circle of half the level's bubble cell
 * radius is cast from the origin against walls and attached bubbles, and the centre of each
 * nearest hit is added. A wall that can bounce reflects the aim, and the cast repeats from there.
 * Show rebuilds the points, then hands the color, this object and a draw start to the child
 * drawer. Start must have found that drawer before Show or Hide is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The aiming guide's path: from the shooter along the aim, off the walls that bounce, to the
    /// first bubble or wall that stops it. The longer guide follows one more bounce.
    /// </summary>
    public class ShooterIndicator : MonoBehaviour
    {
        private const int WALL_LAYER = 20;
        private const float MAX_DISTANCE = 30f;

        /// <summary>
        /// Indexed by the BubbleColor.Color value cast to int, so this order follows that enum.
        /// </summary>
        private static readonly Color[] s_colors = { Color.white, Color.red, Color.blue, Color.yellow, Color.green, new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.5f, 0f), new Color(1f, 0.5f, 0.7f) };

        public bool m_longerIndicator;
        public List<Vector2> keyPoint = new List<Vector2>();

        private IShooterIndicatorDrawer m_drawer;
        private RaycastHit2D[] m_hitBuffer = new RaycastHit2D[6];

        void Start()
        {
            m_drawer = GetComponentInChildren<IShooterIndicatorDrawer>();
        }

        public void Show(Vector2 origin, Vector2 dir, BubbleColor.Color color)
        {
            UpdateKeyPoint(origin, dir);
            m_drawer.SetColor(s_colors[(int)color]);
            m_drawer.OnRefresh(this);
            m_drawer.StartDraw();
        }

        public void Hide()
        {
            m_drawer.StopDraw();
        }

        private void UpdateKeyPoint(Vector2 origin, Vector2 dir)
        {
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            float radius = level.m_bubbleCellRadius * 0.5f;
            int mask = (1 << WALL_LAYER) | BubbleLayer.GetAttachedLayerMask();
            // Counting the origin, the normal guide ends at its first stop, while the longer one
            // follows one bounce before it.
            int maxPoint = m_longerIndicator ? 3 : 2;
            keyPoint.Clear();
            keyPoint.Add(origin);
            while (keyPoint.Count < maxPoint)
            {
                int count = Physics2D.CircleCastNonAlloc(origin, radius, dir, m_hitBuffer, MAX_DISTANCE, mask);
                int index = FindFirstHit(count);
                if (index < 0)
                {
                    // Nothing was hit within MAX_DISTANCE, so the path ends 30 units out along the
                    // aim.
                    keyPoint.Add(origin + dir * MAX_DISTANCE);
                    break;
                }
                var hit = m_hitBuffer[index];
                keyPoint.Add(hit.centroid);
                var wall = hit.collider.gameObject.layer == WALL_LAYER ? hit.collider.GetComponent<WallEntity>() : null;
                if (wall == null || !wall.m_canBounce)
                {
                    break;
                }
                dir = Vector2.Reflect(dir, hit.normal);
                // Stepping 0.01 along the new aim starts the next cast just off the wall's
                // surface.
                origin = hit.centroid + dir * 0.01f;
            }
        }

        // Skips hits the cast starts inside of, such as the wall the path just bounced off.
        private int FindFirstHit(int count)
        {
            int index = -1;
            for (int i = 0; i < count; i++)
            {
                // With hits at distances 0, 2.5 and 1.2, the 0 is skipped and the index of the 1.2
                // hit is returned.
                if (m_hitBuffer[i].distance > 0 && (index < 0 || m_hitBuffer[i].distance < m_hitBuffer[index].distance))
                {
                    index = i;
                }
            }
            return index;
        }
    }
}
