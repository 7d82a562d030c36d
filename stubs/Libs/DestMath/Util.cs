// Stands in for Dest.Math's list helpers: an in-place shuffle.
using System.Collections.Generic;

namespace Dest.Math
{
    public static class Util
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Rand.Instance.NextInt(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
