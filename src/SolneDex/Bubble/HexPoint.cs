/*
 * Holds a hex cell as a pair of integers, with the six neighbour offsets, addition and value
 * equality. A cell plus a direction gives the next cell, and equal pairs compare and hash alike,
 * so points can serve as dictionary keys.
 */
using System;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Axial hex cell: X along the row, Y the row, growing upward. GameUtil converts to the
    /// (column, row) offset grid.
    /// </summary>
    [Serializable]
    public struct HexPoint : IEquatable<HexPoint>
    {
        public int X;
        public int Y;

        public HexPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static readonly HexPoint Zero = new HexPoint(0, 0);
        /// <summary>
        /// East and West stay on the row, the North pair go one row up and the South pair one row
        /// down. Opposite offsets sum to Zero: NorthEast + SouthWest = (0,0). From (2,3), NorthWest
        /// gives (1,4).
        /// </summary>
        public static readonly HexPoint East = new HexPoint(1, 0);
        public static readonly HexPoint West = new HexPoint(-1, 0);
        public static readonly HexPoint NorthEast = new HexPoint(0, 1);
        public static readonly HexPoint NorthWest = new HexPoint(-1, 1);
        public static readonly HexPoint SouthEast = new HexPoint(1, -1);
        public static readonly HexPoint SouthWest = new HexPoint(0, -1);

        public static HexPoint operator +(HexPoint a, HexPoint b)
        {
            return new HexPoint(a.X + b.X, a.Y + b.Y);
        }

        public static bool operator ==(HexPoint a, HexPoint b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(HexPoint a, HexPoint b)
        {
            return !(a == b);
        }

        public bool Equals(HexPoint other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is HexPoint && this == (HexPoint)obj;
        }

        public override int GetHashCode()
        {
            // Scaling X by 397 keeps swapped pairs apart: (1,2) hashes to 397^2 = 399 and (2,1) to
            // 794^1 = 795. Equal points hash equally, as == requires.
            return (X * 397) ^ Y;
        }

        public override string ToString()
        {
            return "(" + X + "," + Y + ")";
        }
    }
}
