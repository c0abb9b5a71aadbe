namespace FantasyMaps
{
    /// <summary>
    /// 3x3 matrix of doubles, given row by row (a12 is row 1, column 2).
    /// </summary>
    public class Matrix3
    {
        protected double[,] m_dValues = new double[3, 3];

        public Matrix3(double a11, double a12, double a13,
                       double a21, double a22, double a23,
                       double a31, double a32, double a33)
        {
            m_dValues[0, 0] = a11; m_dValues[0, 1] = a12; m_dValues[0, 2] = a13;
            m_dValues[1, 0] = a21; m_dValues[1, 1] = a22; m_dValues[1, 2] = a23;
            m_dValues[2, 0] = a31; m_dValues[2, 1] = a32; m_dValues[2, 2] = a33;
        }

        /// <summary>
        /// Matrix product: (a * b) * v applies b to v first, then a.
        /// </summary>
        public static Matrix3 operator *(Matrix3 a, Matrix3 b)
        {
            double[,] r = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    r[i, j] = a.m_dValues[i, 0] * b.m_dValues[0, j] + a.m_dValues[i, 1] * b.m_dValues[1, j] + a.m_dValues[i, 2] * b.m_dValues[2, j];
                }
            }
            return new Matrix3(r[0, 0], r[0, 1], r[0, 2], r[1, 0], r[1, 1], r[1, 2], r[2, 0], r[2, 1], r[2, 2]);
        }

        /// <summary>
        /// Matrix times column vector.
        /// </summary>
        public static Vector3 operator *(Matrix3 a, Vector3 v)
        {
            double[,] m = a.m_dValues;
            return new Vector3(
                m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
        }
    }
}
