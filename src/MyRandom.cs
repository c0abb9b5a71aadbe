using System;

namespace FantasyMaps
{
    public class MyRandom : Random
    {
		private short[] RandomTable;
        
        private static float F2 = 0.366025403f; // F2 = (float)(Math.Sqrt(3.0f) - 1.0f) / 2.0f;
        private static float G2 = 0.211324865f; // G2 = (float)(3.0f - Math.Sqrt(3.0f)) / 6.0f;
        private static float F3 = 1.0f / 3.0f;
        private static float G3 = 1.0f / 6.0f;

        float mFrequency = 1f;
        float mAmplitude = 1f;
        float mLacunarity = 2.0f;
        float mPersistence = 0.5f;

        public MyRandom(int Seed)
            : base(Seed)
        {
            GenerateSimplexHashTale();
        }

        public MyRandom()
            : base()
        {
            GenerateSimplexHashTale();
        }

        public void Reset()
        {
            GenerateSimplexHashTale();
        }

        private void GenerateSimplexHashTale()
        {
            RandomTable = new short[256];

            for (int i = 0; i < 256; i++)
            {
                RandomTable[i] = (short)this.Next(0, 255);
            }
        }

        public int NextSign()
        {
            double d = this.NextDouble();

            // Exactly 0.5 and everything below it return -1.
            if (d > 0.5)
            {
                return 1;
            }

            return -1;
        }

        public double NextNormal(double Mean, double Deviation)
        {
            double u, v, S;

            do
            {
                u = (2.0 * NextDouble()) - 1.0;
                v = (2.0 * NextDouble()) - 1.0;
                S = (u * u) + (v * v);
            }
            while ((S >= 1.0) || (S == 0.0));

            // The rejection loop keeps a point inside the unit disc; the polar transform then uses it.
            // With S in (0,1), -2*ln(S)/S is positive, so the square root is defined.
            double fac = u * Math.Sqrt(-2.0 * Math.Log(S) / S);

            // Scales the unit-variance value: with Mean 100, Deviation 20 and fac 1.5 the result
            // is 130.
            fac = (Deviation * fac) + Mean;

            return fac;
        }

        private static int fastfloor(float fp)
        {
            // A plain cast truncates toward zero, so negatives need one subtracted: -1.5 casts to
            // -1, which is above -1.5, so the result is -2.
            int i = (int)fp; return (fp < i) ? (i - 1) : (i);
        }

        private short hash(int i)
        {
            // Casting to byte keeps only the low 8 bits, so any int, negative included, maps to an
            // index 0..255 and the table wraps every 256 units.
            return RandomTable[(byte)i];
        }

        private static float grad(int hash, float x)
        {
            int h = hash & 15;
            // Gradient magnitudes run 1..8, with bit 3 of the hash choosing the sign; h = 11 gives
            // -(1+3) = -4.
            float grad = 1.0f + (h & 7);
            if ((h & 8) != 0)
            {
                grad = (-grad);
            }

            return (grad * x);
        }

        private static float grad(int hash, float x, float y)
        {
            // Masking with 0x3F leaves h in 0..63, so h < 4 swaps the roles of x and y only for
            // the lowest four values.
            int h = hash & 0x3F;
            float u = h < 4 ? x : y;
            float v = h < 4 ? y : x;

            return (((((h & 1) > 0 ? -u : u) + ((h & 2) > 0 ? -(2.0f * v) : (2.0f * v)))));
        }

        private static float grad(int hash, float x, float y, float z)
        {
            int h = hash & 15;
            float u = h < 8 ? x : y;
            float v = h < 4 ? y : h == 12 || h == 14 ? x : z;

            return (((((h & 1) > 0 ? -u : u) + ((h & 2) > 0 ? -v : v))));
        }

        public float SimplexNoise1D(float x)
        {
            float n0, n1;   // Noise contributions from the two "corners"

            // Corners coordinates (nearest integer values):
            int i0 = fastfloor(x);
            int i1 = i0 + 1;
            // Distances to corners (between 0 and 1):
            float x0 = x - i0;
            float x1 = x0 - 1.0f;

            // Calculate the contribution from the first corner
            float t0 = 1.0f - x0 * x0;
            t0 *= t0;
            n0 = t0 * t0 * grad(hash(i0), x0);

            // Calculate the contribution from the second corner
            float t1 = 1.0f - x1 * x1;
            t1 *= t1;
            n1 = t1 * t1 * grad(hash(i1), x1);

            // The maximum value of this noise is 8*(3/4)^4 = 2.53125
            // A factor of 0.395 scales to fit exactly within [-1,1]
            return 0.395f * (n0 + n1);
        }

        public float SimplexNoise2D(float x, float y)
        {
            float n0, n1, n2; // Noise contributions from the three corners

            // Skew the input space to determine which simplex cell we're in
            float s = (x + y) * F2; // Hairy factor for 2D
            float xs = x + s;
            float ys = y + s;
            int i = fastfloor(xs);
            int j = fastfloor(ys);

            float t = (i + j) * G2;
            float X0 = i - t; // Unskew the cell origin back to (x,y) space
            float Y0 = j - t;
            float x0 = x - X0; // The x,y distances from the cell origin
            float y0 = y - Y0;

            // For the 2D case, the simplex shape is an equilateral triangle.
            // Determine which simplex we are in.
            int i1, j1; // Offsets for second (middle) corner of simplex in (i,j) coords
            if (x0 > y0)
            {
                i1 = 1; j1 = 0;
            } // lower triangle, XY order: (0,0)->(1,0)->(1,1)
            else
            {
                i1 = 0; j1 = 1;
            } // upper triangle, YX order: (0,0)->(0,1)->(1,1)
            // A step of (1,0) in (i,j) means a step of (1-c,-c) in (x,y), and
            // a step of (0,1) in (i,j) means a step of (-c,1-c) in (x,y), where
            // c = (3-sqrt(3))/6
            float x1 = x0 - i1 + G2; // Offsets for middle corner in (x,y) unskewed coords
            float y1 = y0 - j1 + G2;
            float x2 = x0 - 1.0f + 2.0f * G2; // Offsets for last corner in (x,y) unskewed coords
            float y2 = y0 - 1.0f + 2.0f * G2;

            // Work out the hashed gradient indices of the three simplex corners
            int gi0 = hash(i + hash(j));
            int gi1 = hash(i + i1 + hash(j + j1));
            int gi2 = hash(i + 1 + hash(j + 1));

            // Calculate the contribution from the three corners
            float t0 = 0.5f - x0 * x0 - y0 * y0;
            if (t0 < 0.0f) n0 = 0.0f;
            else
            {
                t0 *= t0;
                n0 = t0 * t0 * grad(gi0, x0, y0);
            }

            float t1 = 0.5f - x1 * x1 - y1 * y1;
            if (t1 < 0.0f) n1 = 0.0f;
            else
            {
                t1 *= t1;
                n1 = t1 * t1 * grad(gi1, x1, y1);
            }

            float t2 = 0.5f - x2 * x2 - y2 * y2;
            if (t2 < 0.0f) n2 = 0.0f;
            else
            {
                t2 *= t2;
                n2 = t2 * t2 * grad(gi2, x2, y2);
            }

            // Add contributions from each corner to get the final noise value.
            // The result is scaled to return values in the interval [-1,1].
            return 45.23065f * (n0 + n1 + n2);
        }

        public float SimplexNoise3D(float x, float y, float z)
        {
            float n0, n1, n2, n3; // Noise contributions from the four corners

            // Skew the input space to determine which simplex cell we're in
            float s = (x + y + z) * F3; // Very nice and simple skew factor for 3D
            int i = fastfloor(x + s);
            int j = fastfloor(y + s);
            int k = fastfloor(z + s);
            float t = (float)(i + j + k) * G3;
            float X0 = (float)i - t; // Unskew the cell origin back to (x,y,z) space
            float Y0 = (float)j - t;
            float Z0 = (float)k - t;
            float x0 = x - X0; // The x,y,z distances from the cell origin
            float y0 = y - Y0;
            float z0 = z - Z0;

            // For the 3D case, the simplex shape is a slightly irregular tetrahedron.
            // Determine which simplex we are in.
            int i1, j1, k1; // Offsets for second corner of simplex in (i,j,k) coords
            int i2, j2, k2; // Offsets for third corner of simplex in (i,j,k) coords

            if (x0 >= y0)
            {
                if (y0 >= z0)
                {
                    i1 = 1;
                    j1 = 0;
                    k1 = 0;
                    i2 = 1;
                    j2 = 1;
                    k2 = 0;
                } // X Y Z order
                else if (x0 >= z0)
                {
                    i1 = 1;
                    j1 = 0;
                    k1 = 0;
                    i2 = 1;
                    j2 = 0;
                    k2 = 1;
                } // X Z Y order
                else
                {
                    i1 = 0;
                    j1 = 0;
                    k1 = 1;
                    i2 = 1;
                    j2 = 0;
                    k2 = 1;
                } // Z X Y order
            }
            else
            { // x0<y0
                if (y0 < z0)
                {
                    i1 = 0;
                    j1 = 0;
                    k1 = 1;
                    i2 = 0;
                    j2 = 1;
                    k2 = 1;
                } // Z Y X order
                else if (x0 < z0)
                {
                    i1 = 0;
                    j1 = 1;
                    k1 = 0;
                    i2 = 0;
                    j2 = 1;
                    k2 = 1;
                } // Y Z X order
                else
                {
                    i1 = 0;
                    j1 = 1;
                    k1 = 0;
                    i2 = 1;
                    j2 = 1;
                    k2 = 0;
                } // Y X Z order
            }

            // A step of (1,0,0) in (i,j,k) means a step of (1-c,-c,-c) in (x,y,z),
            // a step of (0,1,0) in (i,j,k) means a step of (-c,1-c,-c) in (x,y,z), and
            // a step of (0,0,1) in (i,j,k) means a step of (-c,-c,1-c) in (x,y,z), where
            // c = 1/6.
            float x1 = x0 - i1 + G3; // Offsets for second corner in (x,y,z) coords
            float y1 = y0 - j1 + G3;
            float z1 = z0 - k1 + G3;
            float x2 = x0 - i2 + 2.0f * G3; // Offsets for third corner in (x,y,z) coords
            float y2 = y0 - j2 + 2.0f * G3;
            float z2 = z0 - k2 + 2.0f * G3;
            float x3 = x0 - 1.0f + 3.0f * G3; // Offsets for last corner in (x,y,z) coords
            float y3 = y0 - 1.0f + 3.0f * G3;
            float z3 = z0 - 1.0f + 3.0f * G3;

            // Work out the hashed gradient indices of the four simplex corners
            int gi0 = hash(i + hash(j + hash(k)));
            int gi1 = hash(i + i1 + hash(j + j1 + hash(k + k1)));
            int gi2 = hash(i + i2 + hash(j + j2 + hash(k + k2)));
            int gi3 = hash(i + 1 + hash(j + 1 + hash(k + 1)));

            // Calculate the contribution from the four corners
            float t0 = 0.6f - x0 * x0 - y0 * y0 - z0 * z0;
            if (t0 < 0.0f) n0 = 0.0f;
            else
            {
                t0 *= t0;
                n0 = t0 * t0 * grad(gi0, x0, y0, z0);
            }

            float t1 = 0.6f - x1 * x1 - y1 * y1 - z1 * z1;
            if (t1 < 0.0f) n1 = 0.0f;
            else
            {
                t1 *= t1;
                n1 = t1 * t1 * grad(gi1, x1, y1, z1);
            }

            float t2 = 0.6f - x2 * x2 - y2 * y2 - z2 * z2;
            if (t2 < 0.0f) n2 = 0.0f;
            else
            {
                t2 *= t2;
                n2 = t2 * t2 * grad(gi2, x2, y2, z2);
            }

            float t3 = 0.6f - x3 * x3 - y3 * y3 - z3 * z3;
            if (t3 < 0.0f) n3 = 0.0f;
            else
            {
                t3 *= t3;
                n3 = t3 * t3 * grad(gi3, x3, y3, z3);
            }

            // Add contributions from each corner to get the final noise value.
            // The result is scaled to stay just inside [-1,1]
            return 32.0f * (n0 + n1 + n2 + n3);
        }

        /// <summary>
        /// These four settings feed only the FractalNoise methods and are read at the start of each
        /// call.
        /// </summary>
        public float StartAmplitude
        {
            get { return mAmplitude; }
            set { mAmplitude = value; }
        }

        public float StartFrequency
        {
            get { return mFrequency; }
            set { mFrequency = value; }
        }

        public float Lacunarity
        {
            get { return mLacunarity; }
            set { mLacunarity = value; }
        }

        public float Persistence
        {
            get { return mPersistence; }
            set { mPersistence = value; }
        }

        public float FractalNoise1D(int octaves, float x)
        {
            float total = 0f;
            float totalAmplitude = 0f;
            float freq = mFrequency;
            float amp = mAmplitude;

            for (int i = 0; i < octaves; ++i)
            {
                // Each octave samples at a higher frequency with a smaller weight; with the
                // defaults the first three octaves use frequency 1, 2, 4 and amplitude 1, 0.5,
                // 0.25.
                total += amp * SimplexNoise1D(x * freq);

                totalAmplitude += amp;

                freq *= mLacunarity;
                amp *= mPersistence;

            }

            // Dividing by the summed amplitudes keeps the result in the range of a single octave.
            // With octaves 0 the result is 0/0 and comes back as NaN.
            return total / totalAmplitude;
        }

        public float FractalNoise2D(int octaves, float x, float y)
        {
            float total = 0f;
            float totalAmplitude = 0f;
            float freq = mFrequency;
            float amp = mAmplitude;

            for (int i = 0; i < octaves; ++i)
            {
                total += amp * SimplexNoise2D(x * freq, y * freq);

                totalAmplitude += amp;

                freq *= mLacunarity;
                amp *= mPersistence;

            }

            return total / totalAmplitude;
        }

        public float FractalNoise3D(int octaves, float x, float y, float z)
        {
            float total = 0f;
            float totalAmplitude = 0f;
            float freq = mFrequency;
            float amp = mAmplitude;

            for (int i = 0; i < octaves; ++i)
            {
                total += amp * SimplexNoise3D(x * freq, y * freq, z * freq);

                totalAmplitude += amp;

                freq *= mLacunarity;
                amp *= mPersistence;

            }

            return total / totalAmplitude;
        }
    }
}
