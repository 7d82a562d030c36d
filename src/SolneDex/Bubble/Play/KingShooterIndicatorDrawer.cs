/*
 * Draws the shooter's aim line as dots streaming along a polyline. OnRefresh turns up to three key
 * points into local-space segments with cumulative distances; while drawing, a coroutine each
 * frame moves every dot forward by dotMoveSpeed times the frame time, returns dots past the end to
 * a pool and fills gaps at dotGap spacing between firstDotOffset and the path length. Dots come
 * from a list pool prefilled in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class KingShooterIndicatorDrawer : MonoBehaviour, IShooterIndicatorDrawer
    {
        /// <summary>
        /// One path segment: endpoints, unit direction and its start and end distance along the
        /// whole path.
        /// </summary>
        public class SegmentInfo
        {
            public Vector2 startPosition;
            public Vector2 endPosition;
            public Vector2 normal;
            public float d1, d2;
        }

        [SerializeField] private GameObject pointDot;
        [SerializeField] private Material pointDotMaterial;
        [SerializeField] private float firstDotOffset;
        [SerializeField] private GameObject dotRoot;

        /// <summary>
        /// readonly, so these stay at 3 and 2: at most three key points, hence two segments, and at
        /// least two points to draw.
        /// </summary>
        [SerializeField] private readonly int maxPoint = 3;
        [SerializeField] private readonly int minPoint = 2;
        [SerializeField] private float dotMoveSpeed = 0.8f;
        [SerializeField] private float dotGap = 0.2f;


        private float m_totalTf;
        private float m_totalDistance;
        private bool _isDraw;
        private Coroutine m_drawCoroutine;

        public bool m_isDraw => _isDraw;
        private int activePathCount;

        public ShooterDot m_shooterDotPrefab = null;
        [SerializeField] int m_cachedDotSize = 30;

        private List<SegmentInfo> paths = new List<SegmentInfo>();
        LinkedList<ShooterDot> dotList = new LinkedList<ShooterDot>();
        List<ShooterDot> dotPoolList = new List<ShooterDot>();


        private void Start()
        {
            // One SegmentInfo per key point, reused by every refresh; at most maxPoint - 1 are
            // filled.
            for (var i = 0; i < maxPoint; i++) paths.Add(new SegmentInfo());

            m_shooterDotPrefab.CreatePool(m_cachedDotSize, 0);
            int dotCount = m_cachedDotSize;
            while (dotCount-- > 0)
            {
                var dot = m_shooterDotPrefab.SpawnEntity<ShooterDot>();
                dot.gameObject.SetActive(false);
                dot.transform.parent = dotRoot.transform;
                dotPoolList.Add(dot);
            }
        }


        public void OnRefresh(ShooterIndicator shooterIndicator)
        {
            var count = shooterIndicator.keyPoint.Count;
            count = Mathf.Clamp(count, 0, maxPoint);
            // Fewer than two points make no segment, so the previous path is kept.
            if (count < minPoint)
            {
                //verify fail

                return;
            }

            UpdatePath(shooterIndicator.keyPoint, count);
        }

        private void UpdatePath(List<Vector2> p, int maxCount)
        {
            float totalDistance = 0;
            var oPos = Vector2.zero;
            var distance = 0f;

            var j = 0;
            for (var i = 0; i < maxCount; i++)
            {
                var point = transform.InverseTransformPoint(p[i]);
                var pt1 = oPos;

                var pt2 = (Vector2) point;
                oPos = point;

                // The first point only seeds oPos; each later point closes a segment. Example:
                // local points (0,0), (0,3), (4,6) give segments 0 to 3 and 3 to 8, so the total
                // distance is 8.
                if (i == 0) continue;

                var path = paths[j++];
                path.startPosition = pt1;
                path.endPosition = pt2;
                path.normal = (pt2 - pt1).normalized;
                path.d1 = distance;
                path.d2 = path.d1 + Vector2.Distance(pt1, pt2);
                distance = path.d2;

                totalDistance = path.d2;
            }

            activePathCount = j;

            m_totalDistance = totalDistance;
        }

        private SegmentInfo DistanceToSeg(float d)
        {
            for (var i = 0; i < activePathCount; i++)
                if (d >= paths[i].d1 && d < paths[i].d2)
                    return paths[i];

            // Distances at or past the last segment's end fall back to the last segment, extending
            // along its direction.
            return paths[activePathCount - 1];
        }

        private Vector2 InterpolateByDistance(float d)
        {
            var path = DistanceToSeg(d);
            if (path == null) return Vector2.zero;

            // Example on segment (0,3)-(4,6) with d1 of 3: d = 5 gives dt 2 and position (0,3) +
            // (0.8,0.6)*2 = (1.6,4.2).
            var dt = d - path.d1;
            return path.startPosition + path.normal * dt;
        }


        public void StartDraw()
        {
            if (_isDraw) return;
            _isDraw = true;
            dotRoot.SetActive(true);
            DespawnAllDot();
            // Stops a leftover loop before starting a new one, so only one DrawGuard runs.
            if (m_drawCoroutine != null) StopCoroutine(m_drawCoroutine);
            m_drawCoroutine = StartCoroutine(DrawGuard());
        }

        public void StopDraw()
        {
            if (_isDraw == false) return;
            // The running DrawGuard loop is stopped here, so a StartDraw in the same frame runs only
            // one loop.
            _isDraw = false;

            dotRoot.SetActive(false);
            StopCoroutine(m_drawCoroutine);
        }

        private void fillDotNode()
        {
            // min and max are the nearest and farthest dot distances; with no dots both start at
            // the path end, so the first fill lays dots backward from the tip.
            float min, max;
            if (dotList.Count == 0)
            {
                min = m_totalDistance;
                max = m_totalDistance;
            }
            else
            {
                min = dotList.First.Value.distance;
                max = dotList.Last.Value.distance;
            }

            // Adds dots behind the first one while a step of dotGap stays above firstDotOffset.
            // Example: length 1, gap 0.2, offset 0.1 gives dots at 0.8, 0.6, 0.4 and 0.2, and the
            // next step, near 0, stops.
            while (min > 0)
            {
                min -= dotGap;
                if (min < firstDotOffset) break;

                var dot = GetDotInPool();
                dot.distance = min;
                dot.gameObject.SetActive(true);
                dot.transform.parent = dotRoot.transform;
                dot.transform.localPosition = InterpolateByDistance(dot.distance);
                dotList.AddFirst(dot);
            }

            // Adds dots ahead of the last one up to the path length, which covers a path that has
            // grown longer.
            while (max < m_totalDistance)
            {
                max += dotGap;
                if (max > m_totalDistance) break;

                var dot = GetDotInPool();
                dot.gameObject.SetActive(true);
                dot.distance = max;
                dot.transform.parent = dotRoot.transform;
                dot.transform.localPosition = InterpolateByDistance(dot.distance);
                dotList.AddLast(dot);
            }
        }

        private void Draw()
        {
            var deltaTime = Time.deltaTime;
            var moveDistance = deltaTime * dotMoveSpeed;

            // Walks from the farthest dot back, taking Previous before removal so the walk
            // survives deleting the node.
            var tmp = dotList.Last;
            while (tmp != null)
            {
                var dot = tmp.Value;
                dot.distance += moveDistance;
                if (dot.distance <= m_totalDistance)
                {
                    dot.transform.localPosition = InterpolateByDistance(dot.distance);
                    tmp = tmp.Previous;
                }
                else
                {
                    var next = tmp.Previous;
                    dotList.Remove(tmp);
                    tmp = next;
                    DespawnDot(dot);
                }
            }

            // Refilling after the move inserts a new dot at the start once the first dot is at
            // least dotGap beyond firstDotOffset.
            fillDotNode();
        }

        private System.Collections.IEnumerator DrawGuard()
        {
            while (_isDraw)
            {
                Draw();
                yield return null;
            }
        }

        private void DespawnAllDot()
        {
            var node = dotList.First;
            while (node != null)
            {
                var dot = node.Value;
                DespawnDot(dot);
                node = node.Next;
            }

            dotList.Clear();
        }

        public void DespawnDot(ShooterDot dot)
        {
            dotPoolList.Add(dot);
            dot.gameObject.SetActive(false);
        }

        private ShooterDot GetDotInPool()
        {
            // An empty pool spawns an extra dot from the prefab's pool; it joins dotPoolList once
            // despawned.
            if (dotPoolList.Count == 0)
            {
                return m_shooterDotPrefab.SpawnEntity<ShooterDot>();
            }

            var dot = dotPoolList[0];
            dotPoolList.RemoveAt(0);
            return dot;
        }


        public void SetColor(Color color)
        {
            // Changes the shared material asset, so every dot using it changes color.
            pointDotMaterial.color = color;
        }
    }
}
