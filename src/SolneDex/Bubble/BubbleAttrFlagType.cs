/*
 * Bubble attribute bits that combine as flags; None sets no bit.
 */
using System;

namespace SolneDex.Bubble
{
    [Flags]
    public enum BubbleAttrFlagType
    {
        None = 0,
        Tint = 1 << 0,
    }
}
