/*
 * A static stack of cleared lists per element type: Get pops one or makes a new list, and Release
 * clears a list and pushes it unless it is already pooled, so one list is never stored twice.
 */
using System.Collections.Generic;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Reuses lists; Get always returns an empty list.
    /// </summary>
    public static class ListPool<T>
    {
        private static readonly Stack<List<T>> s_freeLists = new Stack<List<T>>();

        public static List<T> Get()
        {
            return s_freeLists.Count > 0 ? s_freeLists.Pop() : new List<T>();
        }

        public static void Release(List<T> list)
        {
            list.Clear();
            if (!s_freeLists.Contains(list))
            {
                s_freeLists.Push(list);
            }
        }
    }
}
