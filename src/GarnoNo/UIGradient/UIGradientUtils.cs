using UnityEngine;

namespace GarnoNo.UIGradient
{
    /// <summary>
    /// Maths for the gradient effects: turns positions inside a rect into gradient space, where y
    /// runs from 0 to 1 along the gradient direction.
    /// </summary>
    public static class UIGradientUtils
    {
        /// <summary>
        /// A 2D affine transform: rotation and scale in the first two columns, translation in the
        /// third.
        /// </summary>
        public struct Matrix2x3
        {
            public float m00, m01, m02;
            public float m10, m11, m12;

            public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
            {
                this.m00 = m00;
                this.m01 = m01;
                this.m02 = m02;
                this.m10 = m10;
                this.m11 = m11;
                this.m12 = m12;
            }

            public static Vector2 operator *(Matrix2x3 m, Vector2 v)
            {
                return new Vector2(
                    m.m00 * v.x + m.m01 * v.y + m.m02,
                    m.m10 * v.x + m.m11 * v.y + m.m12);
            }
        }

        /// <summary>
        /// The corners of one character quad in the order its vertices come: top left, top right,
        /// bottom right, bottom left, in a unit rect.
        /// </summary>
        public static readonly Vector2[] VerticePositions =
        {
            new Vector2(0f, 1f),
            new Vector2(1f, 1f),
            new Vector2(1f, 0f),
            new Vector2(0f, 0f)
        };

        /// <summary>
        /// Unit direction of an angle in degrees: 0 points right, 90 up.
        /// </summary>
        public static Vector2 RotationDir(float angle)
        {
            float angleRad = angle * Mathf.Deg2Rad;
            return new Vector2(Mathf.Cos(angleRad), Mathf.Sin(angleRad));
        }

        /// <summary>
        /// Maps a point of rect into gradient space: y is its place along dir, x its place across
        /// it, both scaled so the rect's extreme corners land on 0 and 1 and its centre on 0.5.
        /// </summary>
        public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
        {
            float cos = dir.x;
            float sin = dir.y;
            float width = rect.width != 0f ? rect.width : 1f;
            float height = rect.height != 0f ? rect.height : 1f;
            float reach = Mathf.Abs(cos) + Mathf.Abs(sin);
            float scale = reach > 0f ? 1f / reach : 1f;
            Vector2 center = rect.center;

            float m00 = -sin * scale / width;
            float m01 = cos * scale / height;
            float m10 = cos * scale / width;
            float m11 = sin * scale / height;

            return new Matrix2x3(
                m00, m01, 0.5f - (m00 * center.x + m01 * center.y),
                m10, m11, 0.5f - (m10 * center.x + m11 * center.y));
        }
    }
}
