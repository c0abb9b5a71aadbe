/*
 * Stores a mutable three-component vector of doubles and combines vectors component by component;
 * every operator returns a new Vector3 and leaves its operands unchanged.
 */
namespace FantasyMaps
{
    /// <summary>
    /// Three-component vector of doubles used by the 3D terrain view.
    /// </summary>
    public class Vector3
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        /// <summary>
        /// Only vector-times-scalar is defined, so write v * k; k * v does not compile.
        /// </summary>
        public static Vector3 operator *(Vector3 a, double k)
        {
            return new Vector3(a.X * k, a.Y * k, a.Z * k);
        }
    }
}
