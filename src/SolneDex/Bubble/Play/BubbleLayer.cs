namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Physics layers of a bubble graphic: on the board, falling (collected by the buckets on
    /// layer 9) and flying as ammo.
    /// </summary>
    public static class BubbleLayer
    {
        public const int Attached = 8;
        public const int Hang = 9;
        public const int Ammo = 10;

        public static int GetAttachedLayerMask()
        {
            return 1 << Attached;
        }

        public static bool IsAttachedLayer(int layer)
        {
            return layer == Attached;
        }
    }
}
