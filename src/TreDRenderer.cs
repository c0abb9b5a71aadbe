/*
 * Turns map points into 2D drawing coordinates and draws terrain triangles, a base slab, axis
 * lines and an angle label into a Graphics. A point is moved so the map centre is the origin, with
 * its height scaled by ZScale, then rotated by Isometric, flattened by XY, scaled by Zoom and
 * shifted to the bitmap centre. All state is static and shared: the three angles, ZScale, Zoom and
 * the cached Isometric matrix. The draw methods only build Isometric while it is null, so
 * CalculateMatrix must be called again after any angle changes.
 */
using System;
using System.Drawing;

namespace FantasyMaps
{
    class TreDRenderer
    {
        /// <summary>
        /// Multiplies map heights before projection, so with 0.1 a height of 300 becomes a z of 30.
        /// </summary>
        public static double ZScale = 0.1;
        /// <summary>
        /// The three angles are in degrees and are turned into radians by ToRad.
        /// </summary>
        public static double XAngle = 30;
        public static double YAngle = 0;
        public static double ZAngle = 45;
        /// <summary>
        /// Multiplies every projected coordinate; it is changed only in decimal steps by ZoomPlus
        /// and ZoomLess.
        /// </summary>
        protected static double Zoom = 0.5;
        /// <summary>
        /// Stays null until the first draw or an explicit CalculateMatrix call.
        /// </summary>
        static Matrix3 Isometric = null;
        static Matrix3 XY = new Matrix3(1, 0, 0, 0, 0, -1, 0, 0, 0);

        /// <summary>
        /// Example: 0.5 goes to 0.6, and 0.9 goes to about 1.0, after which the step becomes 1.
        /// </summary>
        public static void ZoomPlus()
        {
            // The step is computed from the zoom before the change.
            Zoom += FindZoomDelta();
        }
        public static void ZoomLess()
        {
            // At a power of ten (up to rounding) the step is the next lower one, so 0.1 goes to
            // 0.09, never to 0.
            double delta = FindZoomDelta();
            // Example: at Zoom 1 the step is 1, and 0 is below 0.5, so the step drops to 0.1 and
            // Zoom becomes 0.9.
            if (Zoom - delta < delta / 2) delta /= 10;
            Zoom -= delta;
        }
        /// <summary>
        /// Counts how many times Zoom must be multiplied by 10 to reach at least 1, and returns
        /// that power of a tenth. Examples: 0.5 gives 0.1, 0.05 gives 0.01, and any value of 1 or
        /// more gives 1.
        /// </summary>
        protected static double FindZoomDelta()
        {
            double x = Zoom;
            int count = 0;
            while (x < 1)
            {
                count++;
                x = x * 10;
            }
            double y = Math.Pow(10, -1 * count);

            return y;
        }
        protected static double ToRad(double angle)
        {
            // Example: 30 degrees gives pi/6, about 0.524.
            return ((angle * 2 * Math.PI) / 360);
        }
        /// <summary>
        /// Builds one rotation about each axis and stores their product X * Y * Z. The draw methods
        /// reuse it until it is recomputed.
        /// </summary>
        public static void CalculateMatrix()
        {
            double cosx = Math.Cos(ToRad(XAngle));
            double sinx = Math.Sin(ToRad(XAngle));
            double cosy = Math.Cos(ToRad(YAngle));
            double siny = Math.Sin(ToRad(YAngle));
            double cosz = Math.Cos(ToRad(ZAngle));
            double sinz = Math.Sin(ToRad(ZAngle));
            #region alternative model
            Matrix3 X = new Matrix3(
                1, 0, 0,
                0, cosx, sinx,
                0, -1 * sinx, cosx
                );
            Matrix3 Y = new Matrix3(cosy, 0, siny, 0, 1, 0, -1 * siny, 0, cosy
                );
            Matrix3 Z = new Matrix3(cosz, -1 * sinz, 0, sinz, cosz, 0, 0, 0, 1
                );

            Isometric = X * Y * Z;
            #endregion
        }

        /// <summary>
        /// MapWidth / 2 uses integer division. Example: on a 200 by 100 map, the point (100, 50) at
        /// height 300 becomes (0, 0, 30).
        /// </summary>
        public static Vector3 ConvertMapPointTo3D(int x, int y, int height, int MapWidth, int MapHeight)
        {
            Vector3 origo = new Vector3(MapWidth / 2, MapHeight / 2, 0);
            Vector3 mappoint = new Vector3(x, y, height*ZScale);


            return mappoint - origo;
        }
        /// <summary>
        /// Projects the triangle's three corners and fills the triangle in one fixed colour. Later
        /// fills paint over earlier ones, so the call order decides what stays visible.
        /// </summary>
        public static void DrawMapTriangle(System.Drawing.Graphics g,
            VoronoiTriangle vt, int BitmapWidth, int BitmapHeight, int MapWidh, int MapHeight)
        {
            Vector3 v1 = TreDRenderer.ConvertMapPointTo3D(vt.p1.GetX1(), vt.p1.GetY1(), vt.p1.Height, MapWidh, MapHeight);
            Vector3 v2 = TreDRenderer.ConvertMapPointTo3D(vt.p2.GetX1(), vt.p2.GetY1(), vt.p2.Height, MapWidh, MapHeight);
            Vector3 v3 = TreDRenderer.ConvertMapPointTo3D(vt.p3.GetX1(), vt.p3.GetY1(), vt.p3.Height, MapWidh, MapHeight);
            Draw3PointPoly(g, v1, v2,v3,System.Drawing.Color.PaleVioletRed,BitmapWidth, BitmapHeight);
        }

        public static void Draw3dBase(System.Drawing.Graphics g, int BitmapWidth, int BitmapHeight, int MapWidh, int MapHeight)
        {
            // Passed as a height, so ZScale scales it: with 0.1 the lower rectangle sits at z -5.
            int depth = 50;
            Vector3 BottomMap1 = TreDRenderer.ConvertMapPointTo3D(0, 0, -1* depth, MapWidh, MapHeight);
            Vector3 BottomMap2 = TreDRenderer.ConvertMapPointTo3D(MapWidh, 0, -1 * depth, MapWidh, MapHeight);
            Vector3 BottomMap3 = TreDRenderer.ConvertMapPointTo3D(MapWidh, MapHeight, -1 * depth, MapWidh, MapHeight);
            Vector3 BottomMap4 = TreDRenderer.ConvertMapPointTo3D(0, MapHeight, -1 * depth, MapWidh, MapHeight);

            // This offset is added after conversion and is not scaled by ZScale, so with 0.1 the
            // second rectangle lands at z 45, not 0.
            Vector3 depthMapBord = new Vector3(0, 0, depth);

            Draw4PointPoly(g, BottomMap1, BottomMap2, BottomMap3, BottomMap4, 
                System.Drawing.Color.DarkGray, BitmapWidth, BitmapHeight);
            // deepen it a bit
            BottomMap1 = BottomMap1 + depthMapBord;
            BottomMap2 = BottomMap2 + depthMapBord;
            BottomMap3 = BottomMap3 + depthMapBord;
            BottomMap4 = BottomMap4 + depthMapBord;

            Draw4PointPoly(g, BottomMap1, BottomMap2, BottomMap3, BottomMap4,
                System.Drawing.Color.DarkGray, BitmapWidth, BitmapHeight);


            string myText = "X°=" + XAngle + ",Y°=" + YAngle + ",Z°=" + ZAngle;
            // Writes the current angles in the top-left corner of the bitmap.
            g.DrawString(myText, new System.Drawing.Font("Arial", 8),
               new System.Drawing.SolidBrush(System.Drawing.Color.Red), new System.Drawing.Point(0, 0));
        }

        /// <summary>
        /// Draws three lines from the projected origin, running 50 map units along x, along y and
        /// up in height. The height line is shortened by ZScale, for example to 5 at 0.1.
        /// </summary>
        public static void Draw3dAxis(System.Drawing.Graphics g, int BitmapWidth, int BitmapHeight, int MapWidh, int MapHeight)
        {

            TreDRenderer.DrawVector(g, TreDRenderer.ConvertMapPointTo3D(MapWidh / 2 + 50, MapHeight / 2, 0, MapWidh, MapHeight), System.Drawing.Color.Red, BitmapWidth, BitmapHeight);
            TreDRenderer.DrawVector(g, TreDRenderer.ConvertMapPointTo3D(MapWidh / 2, MapHeight / 2 + 50, 0, MapWidh, MapHeight), System.Drawing.Color.Green, BitmapWidth, BitmapHeight);
            TreDRenderer.DrawVector(g, TreDRenderer.ConvertMapPointTo3D(MapWidh / 2, MapHeight / 2, 50, MapWidh, MapHeight), System.Drawing.Color.Blue, BitmapWidth, BitmapHeight);
        }

        protected static void DrawVector(System.Drawing.Graphics g, Vector3 v1, System.Drawing.Color c, int BitmapWidth, int BitmapHeight)
        {
            if (Isometric == null)
            {
                CalculateMatrix();
            }
            // Adding this offset puts the map centre at the middle of the bitmap.
            Vector3 middle = new Vector3(BitmapWidth / 2d, BitmapHeight / 2d, 0);
            // where is the zero?
            Vector3 newZero = (Isometric * new Vector3(0, 0, 0));
            // Projects the origin the same way as the end point, so the line starts at the
            // projected map centre.
            Vector3 screenZero = XY * newZero * Zoom;

            Vector3 newOut = (Isometric * v1);
            Vector3 screenEnd = XY * newOut * Zoom;
            g.DrawLine(new System.Drawing.Pen(c),
                new System.Drawing.Point(
                    (int)(screenZero + middle).X,
                    (int)(screenZero + middle).Y),
                new System.Drawing.Point(
                    (int)(screenEnd + middle).X,
                    (int)(screenEnd + middle).Y));
        }
        /// <summary>
        /// Uses the same projection as DrawVector. The coordinates are cast to int, which drops
        /// their fractional part.
        /// </summary>
        protected static void Draw3PointPoly(System.Drawing.Graphics g, Vector3 v1, Vector3 v2, Vector3 v3, System.Drawing.Color c, 
            int BitmapWidth, int BitmapHeight)
        {
            if (Isometric == null)
            {
                CalculateMatrix();
            }
            Vector3 newVec1 = (Isometric * v1);
            Vector3 vec1 = XY * newVec1 * Zoom;
            Vector3 newVec2 = (Isometric * v2);
            Vector3 vec2 = XY * newVec2 * Zoom;
            Vector3 newVec3 = (Isometric * v3);
            Vector3 vec3 = XY * newVec3 * Zoom;
            Vector3 middle = new Vector3(BitmapWidth / 2d, BitmapHeight/ 2d, 0);

            System.Drawing.Point[] triangle = new System.Drawing.Point[3];

            triangle[0] = new System.Drawing.Point((int)(vec1 + middle).X, (int)(vec1 + middle).Y);
            triangle[1] = new System.Drawing.Point((int)(vec2 + middle).X, (int)(vec2 + middle).Y);
            triangle[2] = new System.Drawing.Point((int)(vec3 + middle).X, (int)(vec3 + middle).Y);
            g.FillPolygon(new System.Drawing.SolidBrush(c),
                triangle);
        }
        /// <summary>
        /// Same projection as Draw3PointPoly, with four corners filled in the order they are given.
        /// </summary>
        protected static void Draw4PointPoly(System.Drawing.Graphics g, 
            Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, 
            System.Drawing.Color c, int BitmapWidth, int BitmapHeight)
        {
            if (Isometric == null)
            {
                CalculateMatrix();
            }
            Vector3 newVec1 = (Isometric * v1);
            Vector3 vec1 = XY * newVec1*Zoom;
            Vector3 newVec2 = (Isometric * v2);
            Vector3 vec2 = XY * newVec2 * Zoom;
            Vector3 newVec3 = (Isometric * v3);
            Vector3 vec3 = XY * newVec3 * Zoom;
            Vector3 newVec4 = (Isometric * v4);
            Vector3 vec4 = XY * newVec4 * Zoom;
            Vector3 middle = new Vector3(BitmapWidth / 2d, BitmapHeight/ 2d, 0);

            System.Drawing.Point[] points = new System.Drawing.Point[4];

            points[0] = new System.Drawing.Point((int)(vec1 + middle).X, (int)(vec1 + middle).Y);
            points[1] = new System.Drawing.Point((int)(vec2 + middle).X, (int)(vec2 + middle).Y);
            points[2] = new System.Drawing.Point((int)(vec3 + middle).X, (int)(vec3 + middle).Y);
            points[3] = new System.Drawing.Point((int)(vec4 + middle).X, (int)(vec4 + middle).Y);
            g.FillPolygon(new System.Drawing.SolidBrush(c),
                points);
        }
    }
}
