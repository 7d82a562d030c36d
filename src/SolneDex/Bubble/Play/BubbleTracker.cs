using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Counts of the level: bubbles of a type on the board, and the ammo left in stock.
    /// </summary>
    public class BubbleTracker : MonoBehaviour
    {
        public int m_stockBubbleCount { get; set; }

        public int GetCount(BubbleType.Type type)
        {
            var count = 0;
            foreach (var b in CachedMonoBehavior<GameLevel>.Instance.m_bubbleLists)
            {
                if (b.m_bubbleType == type)
                {
                    ++count;
                }
            }
            return count;
        }
    }
}
