/*
 * Column-stored 2x2 matrix with inverse and vector product.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// 2x2 matrix stored by columns ex and ey.
    /// </summary>
    public struct Matrix2x2
    {
        public Vector2 ex;
        public Vector2 ey;

        /// <summary>
        /// Adjugate over determinant; a singular matrix keeps det 0 and yields the zero matrix.
        /// Columns (2,0) and (0,4) invert to (0.5,0) and (0,0.25).
        /// </summary>
        public Matrix2x2 GetInverse()
        {
            float a = ex.x, b = ey.x, c = ex.y, d = ey.y;
            float det = a * d - b * c;
            if (det != 0.0f)
            {
                det = 1.0f / det;
            }
            var result = new Matrix2x2();
            result.ex = new Vector2(det * d, -det * c);
            result.ey = new Vector2(-det * b, det * a);
            return result;
        }

        public Vector2 Mul(Vector2 v)
        {
            return new Vector2(ex.x * v.x + ey.x * v.y, ex.y * v.x + ey.y * v.y);
        }
    }
}
