/*
 * Transforms a point by a 4×4 matrix in the System.Numerics row-vector convention and applies the
 * perspective divide, returning the projected 3D point.
 */
using System.Numerics;

namespace Tribit.Drawing
{
    public static class VectorHelper
    {
        public static Vector3 Transform(this Vector3 coordinate, Matrix4x4 transform)
        {
            var vector = new Vector4
            {
                X = (coordinate.X * transform.M11) + (coordinate.Y * transform.M21) + (coordinate.Z * transform.M31) + transform.M41,
                Y = (coordinate.X * transform.M12) + (coordinate.Y * transform.M22) + (coordinate.Z * transform.M32) + transform.M42,
                Z = (coordinate.X * transform.M13) + (coordinate.Y * transform.M23) + (coordinate.Z * transform.M33) + transform.M43,
                W = 1 / ((coordinate.X * transform.M14) + (coordinate.Y * transform.M24) + (coordinate.Z * transform.M34) + transform.M44)
            };
            return new Vector3(vector.X * vector.W, vector.Y * vector.W, vector.Z * vector.W);
        }
    }
}
