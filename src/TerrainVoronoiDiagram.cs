/*
 * Keeps a grid of height points joined into triangles, lets the editor change the heights with
 * brush-style tools, and renders the result on a background thread. GenerateRandomVoronoiPoints or
 * ReadXML fills the points, keyed by id in a SortedList, and the triangles that reference them.
 * Selection methods mark triangles, and SelectRect also collects their vertices so later brush
 * edits touch only those points. Every height-changing method ends with UpdateBitmap, which wakes
 * the painting thread. That thread draws all triangles into a working bitmap and a 400x400 3D
 * preview, swaps the result into the bitmap that Draw paints, and asks the main form to redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using FantasyMaps.MapClasses;

namespace FantasyMaps
{
    public class TerrainVoronoiDiagram: IDisposable
    {
        /// <summary>
        /// Returns 0 instead of throwing while no terrain is attached.
        /// </summary>
        public int DiagramWidth { get { if (m_pTerrain == null) return 0; return m_pTerrain.GetWidth(); } }
        public int DiagramHeight { get { if (m_pTerrain == null) return 0; return m_pTerrain.GetHeight(); } }
        /// <summary>
        /// Last finished render, replaced as a whole by the painting thread and only read by Draw,
        /// so Draw never shows a half-drawn frame.
        /// </summary>
        protected Bitmap m_bVoronoiBitmap;
        /// <summary>
        /// Working surface the painting thread draws into; it is rebuilt only when the terrain size
        /// changes.
        /// </summary>
        protected Bitmap m_bTempVoronoiBitmap;
        /// <summary>
        /// 3D preview, disposed and recreated on every render pass.
        /// </summary>
        protected Bitmap m_bFinal3D;
        /// <summary>
        /// Keys are point ids; GenerateRandomVoronoiPoints adds them as 0,1,2,... so position in
        /// the list equals id there.
        /// </summary>
        private SortedList m_lVoronoiPoints = new SortedList();
        private List<VoronoiTriangle> m_lTriangleList = new List<VoronoiTriangle>();
        /// <summary>
        /// Vertices of triangles hit by the last SelectRect; when not empty, the brush methods edit
        /// only these points.
        /// </summary>
        private List<VoronoiPoint> m_lSelectedPointList = new List<VoronoiPoint>();

        protected Terrain m_pTerrain;
        /// <summary>
        /// Auto-reset, so several UpdateBitmap calls made before the thread wakes merge into a
        /// single render pass.
        /// </summary>
        private AutoResetEvent RedrawHandle = new AutoResetEvent(false);
        protected Thread paintingThread;

        public TerrainVoronoiDiagram(Terrain pTerrain)
        {
            m_pTerrain = pTerrain;
            m_bVoronoiBitmap = null;
            m_bDrawingThreadRun = true;
            // The thread starts at once but blocks on RedrawHandle until the first UpdateBitmap;
            // as a default foreground thread it keeps the process alive until Dispose stops it.
            paintingThread = new Thread(paintingThread_TH);
            paintingThread.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Clearing the flag first makes the painting thread leave its loop the next time
                // it checks.
                m_bDrawingThreadRun = false;
                while (paintingThread.IsAlive)
                {
                    // The event is set again every 500 ms because the thread may be busy rendering
                    // and go back to WaitOne before it sees the flag.
                    RedrawHandle.Set();
                    Thread.Sleep(500);
                }
                disposed = true;
            }
        }

        ~TerrainVoronoiDiagram()
        {
            Dispose(false);
        }

        /// <summary>
        /// Clears every triangle's selection, then selects those that HitTest accepts at the
        /// terrain point. Returns true only if at least one triangle changed state, so the caller
        /// can skip a redraw.
        /// </summary>
        public bool Select(DrawTrasformation DT, int Terrain_x, int Terrain_y)
        {
            if (m_lTriangleList.Count == 0)
                return false;
            bool result = false;
            foreach (VoronoiTriangle vt in m_lTriangleList)
            {
                bool wasSelected = vt.IsSelected();
                vt.Unselect(true, null);
                if (vt.HitTest(DT, Terrain_x, Terrain_y))
                    vt.SetSelected();
                result |= (wasSelected != vt.IsSelected());
            }
            return result;
        }

        /// <summary>
        /// With AddSelection false the old selection is replaced; otherwise hits are added to it.
        /// Each vertex of a hit triangle goes into m_lSelectedPointList once, because the Contains
        /// checks stop shared vertices from repeating.
        /// </summary>
        public bool SelectRect(DrawTrasformation DT, Rectangle mapRectangle, bool AddSelection)
        {
            m_lSelectedPointList.Clear();
            if (m_lTriangleList.Count == 0)
                return false;
            bool result = false;
            foreach (VoronoiTriangle vt in m_lTriangleList)
            {
                bool wasSelected = vt.IsSelected();
                if(!AddSelection)
                    vt.Unselect(true, null);
                if (vt.HitTest(DT, mapRectangle))
                {
                    vt.SetSelected();
                    if (!m_lSelectedPointList.Contains(vt.p1))
                        m_lSelectedPointList.Add(vt.p1);
                    if (!m_lSelectedPointList.Contains(vt.p2))
                        m_lSelectedPointList.Add(vt.p2);
                    if (!m_lSelectedPointList.Contains(vt.p3))
                        m_lSelectedPointList.Add(vt.p3);
                }
                result |= (wasSelected != vt.IsSelected());
            }
            return result;
        }

        /// <summary>
        /// Returns true if any triangle was selected before the call.
        /// </summary>
        public bool UnselectAll()
        {
            m_lSelectedPointList.Clear();
            if (m_lTriangleList.Count == 0)
                return false;
            bool result = false;
            foreach (VoronoiTriangle vt in m_lTriangleList)
            {
                result |= vt.IsSelected();
                vt.Unselect(true, null);
            }
            return result;
        }

        /// <summary>
        /// Returns the first selected triangle in list order, or null.
        /// </summary>
        public DrawingObject GetSelectedObject()
        {
            foreach (VoronoiTriangle vt in m_lTriangleList)
                if (vt.IsSelected())
                    return vt;
            return null;
        }

        public int GetMaxHeight()
        {
            return m_pTerrain.MaxHeight;
        }

        public int GetMinHeight()
        {
            return m_pTerrain.MinHeight;
        }

        public void Clear()
        {
            m_lVoronoiPoints.Clear();
            m_lTriangleList.Clear();
            m_lSelectedPointList.Clear();
        }

        /// <summary>
        /// Linear search that returns the first triangle whose Surround accepts p, or null.
        /// </summary>
        private VoronoiTriangle GetContainingTriangle(VoronoiPoint p)
        {
            foreach (VoronoiTriangle vt in m_lTriangleList)
                if (vt.Surround(p))
                    return vt;
            return null;
        }

        /// <summary>
        /// For each point, every object in the layer gives a pair that goes to HeightMerger, and
        /// the merged height is computed from the point's OriginalHeight. OriginalHeight is left
        /// unchanged, so the layer can be applied again without adding up. No redraw is requested
        /// here.
        /// </summary>
        public void ApplyObjectLayer(Layer l)
        {
            MyRandom r = new MyRandom();
            foreach (DictionaryEntry de in m_lVoronoiPoints)
            {
                VoronoiPoint vp = (VoronoiPoint)de.Value;
                // La collezione di dati sui punti
                HeightMerger merger = new HeightMerger();
                for (int j = 0; j < l.GetNumObjects(); ++j)
                {
                    DrawingObject d = l.GetDrawingObject(j);
                    int[] effect = d.ApplyOnVoronoi(vp, r);// Il valore da applicare
                    merger.AddHeight(effect[0], effect[1]);
                }
                int h_0 = vp.OriginalHeight;
                int h_1 = merger.GetFinalHeight(h_0);
                vp.ApplyObjectEffect(h_1);
            }
        }

        /// <summary>
        /// Only points for which the object returns a positive second value are changed.
        /// </summary>
        public void MeltInObject(DrawingObject o)
        {
            MyRandom r = new MyRandom();
            List<VoronoiPoint> modifiedPoints = new List<VoronoiPoint>();
            foreach (DictionaryEntry de in m_lVoronoiPoints)
            {
                VoronoiPoint vp = (VoronoiPoint)de.Value;
                // La collezione di dati sui punti
                int[] effect = o.ApplyOnVoronoi(vp, r);// Il valore da applicare
                if (effect[1] > 0)
                {
                    HeightMerger merger = new HeightMerger();
                    merger.AddHeight(effect[0], effect[1]);
                    int h_0 = vp.OriginalHeight;
                    int h_1 = merger.GetFinalHeight(h_0);
                    vp.ApplyObjectEffect(h_1);
                    modifiedPoints.Add(vp);
                }
            }
            // Copying Height into OriginalHeight bakes the object into the base terrain, so later
            // layer applications start from the merged height.
            foreach (VoronoiPoint v in modifiedPoints)
            {
                v.OriginalHeight = v.Height;
                v.ApplyObjectEffect(v.OriginalHeight);
            }
        }

        /// <summary>
        /// Lays out (w_qty+2) x (h_qty+2) points on a jittered grid and splits each grid cell into
        /// two triangles. Example: width 1000, w_qty 3 gives a sector of 250 and columns at 0, 250,
        /// 500, 750, 1000. max_var_w_perc 20 moves each x by up to ±25.
        /// </summary>
        public void GenerateRandomVoronoiPoints(int w_qty, int h_qty, int max_var_w_perc, int max_var_h_perc, MyRandom r)
        {
            // Clearing first makes ids, and so SortedList positions, start at 0, which the index
            // arithmetic below relies on.
            Clear();
            double w_sector_size = m_pTerrain.GetWidth() / (w_qty + 1.0);
            double h_sector_size = m_pTerrain.GetHeight() / (h_qty + 1.0);
            int column;
            int id = 0;
            for (column = 0; column < w_qty + 2; column++)
            {
                Program.Log("Defining Random Voronoi Points : (" + (( column * 100) / (w_qty + 2)) + "%)");
                int row;
                for (row = 0; row < h_qty + 2; row++)
                {
                    int w = (int)( (double)(column) * w_sector_size);
                    int h = (int)( (double)(row) * h_sector_size);
                    // (NextDouble - 0.5) lies in [-0.5, 0.5), so the offset is at most half the
                    // sector times the percentage.
                    w += (int)(((r.NextDouble() - 0.5) * w_sector_size * max_var_w_perc) / 100.0);
                    h += (int)(((r.NextDouble() - 0.5) * h_sector_size * max_var_h_perc) / 100.0);
                    VoronoiPoint vp = new VoronoiPoint(this);                   
                    vp.OriginalHeight = 1;
                    vp.SetXY1(new Point(w, h));
                    vp.id = id;
                    m_lVoronoiPoints.Add(id, vp);
                    id++;
                    // The point at column c and row r sits at index r + c*(h_qty+2). Triangles are
                    // built only once the column to the left exists.
                    if (column > 0)
                    {
                        VoronoiTriangle vt;
                        if (row < h_qty + 1)
                        {
                            // Upper triangle of the cell: left point, this point, and the left
                            // point one row down.
                            vt = new VoronoiTriangle(this, (VoronoiPoint)m_lVoronoiPoints.GetByIndex(row + (column - 1) * (h_qty + 2)), vp, (VoronoiPoint)m_lVoronoiPoints.GetByIndex((row + 1) + (column - 1) * (h_qty + 2)));
                            m_lTriangleList.Add(vt);
                        }
                        if (row > 0)
                        {
                            // Lower triangle: left point, the point one row up in this column, and
                            // this point. Together the two branches give 2*(w_qty+1)*(h_qty+1)
                            // triangles.
                            vt = new VoronoiTriangle(this, (VoronoiPoint)m_lVoronoiPoints.GetByIndex(row + (column - 1) * (h_qty + 2)), (VoronoiPoint)m_lVoronoiPoints.GetByIndex((row - 1) + (column) * (h_qty + 2)), vp);
                            m_lTriangleList.Add(vt);
                        }
                    }
                }
            }
            Program.Log("Complete...");
            UpdateBitmap();
        }

        public void SetupVoronoiHeights_Normal(int mean, int dev, MyRandom r)
        {
            foreach (DictionaryEntry de in m_lVoronoiPoints)
            {
                VoronoiPoint vp = (VoronoiPoint)de.Value;
                // The normal sample is truncated toward zero when cast to int.
                vp.OriginalHeight = (int)r.NextNormal(mean, dev);
            }
            UpdateBitmap();
        }

        public void SetupVoronoiHeights_White(int minHeight, int maxHeight, MyRandom r)
        {

            foreach (DictionaryEntry de in m_lVoronoiPoints)
            {
                VoronoiPoint vp = (VoronoiPoint)de.Value;
                vp.OriginalHeight = r.Next(minHeight, maxHeight);
            }

            UpdateBitmap();
        }

        /// <summary>
        /// The percentage arguments are divided by 100, so Lacunarity 200 becomes 2.0. Each height
        /// is the middle of the terrain's height range plus noise scaled by half that range.
        /// Example: min -100, max 300 and noise 0.5 give 100 + 0.5*200 = 200. Noise is sampled at
        /// the point's position divided by terrain width and height.
        /// </summary>
        public void SetupVoronoiHeights_Fractal(int startAmplitude, int startFrequency, int Octaves, int Lacunarity, int Persistence, MyRandom r)
        {
            r.Reset();
            r.StartAmplitude = ((float)startAmplitude) / 100.0f;
            r.StartFrequency = ((float)startFrequency) / 100.0f;
            r.Lacunarity = ((float)Lacunarity) / 100.0f;
            r.Persistence = ((float)Persistence) / 100.0f;
            foreach (DictionaryEntry de in m_lVoronoiPoints)
            {
                VoronoiPoint vp = (VoronoiPoint)de.Value;
                vp.OriginalHeight = ((m_pTerrain.MinHeight + m_pTerrain.MaxHeight) / 2 + (int)(r.FractalNoise2D(Octaves, ((float)vp.GetX1()) / ((float)m_pTerrain.GetWidth()), ((float)vp.GetY1()) / ((float)m_pTerrain.GetHeight())) * Math.Abs((m_pTerrain.MaxHeight - m_pTerrain.MinHeight)) / 2));
            }
            UpdateBitmap();
        }

        /// <summary>
        /// Only points within Size of the brush centre change. Noise is sampled at the point's
        /// place inside the brush square (centre ± Size), clamped to [0,1], and scaled by
        /// Deviation. The falloff (Size - dist)/Size is 1 at the centre and 0 at the edge; with
        /// Size 100 and dist 25 the change is 0.75 of the noise value.
        /// </summary>
        private void SharpenVoronoiPoint(VoronoiPoint vp, Point TerrainPoint, int Size, int Deviation, MyRandom rnd)
        {
            double dist = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
            double MaxDist = Size - dist;
            if (dist <= Size)
            {
                float x = (vp.GetX1() - (TerrainPoint.X - Size)) / ((float)(2 * Size));
                float y = (vp.GetY1() - (TerrainPoint.Y - Size)) / ((float)(2 * Size));
                if (x < 0)
                    x = 0;
                if (x > 1)
                    x = 1;
                if (y < 0)
                    y = 0;
                if (y > 1)
                    y = 1;
                rnd.StartAmplitude = 100;
                float value = rnd.SimplexNoise2D(x, y) * Deviation;
                vp.OriginalHeight = vp.OriginalHeight + (int)(value * MaxDist / Size);
            }
        }

        /// <summary>
        /// rnd is reset before the stroke; selected points, if any, limit the stroke, otherwise all
        /// points are tested.
        /// </summary>
        public void SharpenVoronoiPoints(Point TerrainPoint, int Size, int Deviation, MyRandom rnd)
        {
            rnd.Reset();
            if (m_lSelectedPointList.Count > 0)
            {
                foreach (VoronoiPoint vp in m_lSelectedPointList)
                    SharpenVoronoiPoint(vp, TerrainPoint, Size, Deviation, rnd);
            }
            else
            {
                foreach (DictionaryEntry de in m_lVoronoiPoints)
                {
                    VoronoiPoint vp = (VoronoiPoint)de.Value;
                    SharpenVoronoiPoint(vp, TerrainPoint, Size, Deviation, rnd);
                }
            }
            UpdateBitmap();
        }

        /// <summary>
        /// Pulls points within the brush radius toward their mean OriginalHeight. The weight of the
        /// mean is (Size - d)/Size and the point's current Height gets the rest. Example: mean 100,
        /// Height 200, Size 100, d 25 gives 0.75*100 + 0.25*200 = 125.
        /// </summary>
        public void BlurVoronoiPoints(Point TerrainPoint, int Size, MyRandom rnd)
        {
            List<VoronoiPoint> l = new List<VoronoiPoint>();
            // Prima cerco i punti vicini per fare il calcolo
            double MeanHeight = 0;
            if (m_lSelectedPointList.Count > 0)
            {
                foreach (VoronoiPoint vp in m_lSelectedPointList)
                {
                    double d = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
                    if (d <= Size)
                    {
                        MeanHeight += vp.OriginalHeight;
                        l.Add(vp);
                    }
                }
            }
            else
            {
                foreach (DictionaryEntry de in m_lVoronoiPoints)
                {
                    VoronoiPoint vp = (VoronoiPoint)de.Value;
                    double d = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
                    if (d <= Size)
                    {
                        MeanHeight += vp.OriginalHeight;
                        l.Add(vp);
                    }
                }
            }
            // If no point falls inside the radius this is 0/0, giving NaN, but the loop below then
            // has nothing to change.
            MeanHeight = MeanHeight / l.Count;
            foreach (VoronoiPoint vp in l)
            {
                double d = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
                double MaxDist = Size - d;
                vp.OriginalHeight = (int)((((MaxDist) / (Size)) * MeanHeight) + ((d / Size) * vp.Height));
            }

            UpdateBitmap();
        }

        /// <summary>
        /// Unlike sharpening, noise is sampled at the point's position in the whole diagram. Its
        /// sign is forced to match Medium, so a positive Medium only raises and a negative one only
        /// lowers. Medium 0 gives no change. The change still fades linearly to zero at the brush
        /// edge.
        /// </summary>
        private void ChangeVoronoiPoint(VoronoiPoint vp, Point TerrainPoint, int Size, int Medium, MyRandom rnd)
        {
            double dist = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
            double MaxDist = Size - dist;
            if (dist <= Size)
            {
                float x = vp.GetX1() / (1.0f * DiagramWidth);
                float y = vp.GetY1() / (1.0f * DiagramHeight);
                if (x < 0)
                    x = 0;
                if (x > 1)
                    x = 1;
                if (y < 0)
                    y = 0;
                if (y > 1)
                    y = 1;
                rnd.StartAmplitude = Medium;
                float value = rnd.SimplexNoise2D(x, y) * Medium;
                if (Medium < 0 && value > 0)
                    value *= -1;
                if (Medium > 0 && value < 0)
                    value *= -1;
                vp.OriginalHeight = vp.OriginalHeight + (int)(value * MaxDist / Size);
            }
        }

        public void ChangeVoronoiPoints(Point TerrainPoint, int Size, int Medium, MyRandom rnd)
        {
            if (m_lSelectedPointList.Count > 0)
            {
                foreach (VoronoiPoint vp in m_lSelectedPointList)
                {
                    ChangeVoronoiPoint(vp, TerrainPoint, Size, Medium, rnd);
                }
            }
            else
            {
                foreach (DictionaryEntry de in m_lVoronoiPoints)
                {
                    VoronoiPoint vp = (VoronoiPoint)de.Value;
                    ChangeVoronoiPoint(vp, TerrainPoint, Size, Medium, rnd);
                }
            }
            UpdateBitmap();
        }

        /// <summary>
        /// Points within the radius get the absolute value of their current Height, which lifts
        /// anything below zero back up to land height.
        /// </summary>
        public void SetTerrainVoronoiPoints(Point TerrainPoint, int Size)
        {
            if (m_lSelectedPointList.Count > 0)
            {
                foreach (VoronoiPoint vp in m_lSelectedPointList)
                {
                    double d = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
                    if (d <= Size)
                        vp.OriginalHeight = Math.Abs(vp.Height);
                }
            }
            else
            {
                foreach (DictionaryEntry de in m_lVoronoiPoints)
                {
                    VoronoiPoint vp = (VoronoiPoint)de.Value;
                    double d = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
                    if (d <= Size)
                        vp.OriginalHeight = Math.Abs(vp.Height);
                }
            }
            UpdateBitmap();
        }

        /// <summary>
        /// Points within the radius get -|OriginalHeight|, capped at -1 so they always end below
        /// zero: 50 becomes -50, and 0 becomes -1.
        /// </summary>
        public void SetWaterVoronoiPoints(Point TerrainPoint, int Size)
        {
            if (m_lSelectedPointList.Count > 0)
            {
                foreach (VoronoiPoint vp in m_lSelectedPointList)
                {
                    double d = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
                    if (d <= Size)
                        vp.OriginalHeight = Math.Min(-1 * Math.Abs(vp.OriginalHeight), -1);
                }
            }
            else
            {
                foreach (DictionaryEntry de in m_lVoronoiPoints)
                {
                    VoronoiPoint vp = (VoronoiPoint)de.Value;
                    double d = DrawTrasformation.P2P_Distance(TerrainPoint, vp.GetXY1());
                    if (d <= Size)
                        vp.OriginalHeight = Math.Min(-1 * Math.Abs(vp.OriginalHeight), -1);
                }
            }
            UpdateBitmap();
        }

        /// <summary>
        /// Finds the first triangle that surrounds (x, y) and interpolates inside it. Outside every
        /// triangle it returns int.MinValue, so callers must check for that value.
        /// </summary>
        public int GetVoronoiHeight(int x, int y, int numOfPointToMean)
        {
            Point tp = new Point(x, y);
            VoronoiTriangle t = null;
            foreach (VoronoiTriangle vt in m_lTriangleList)
            {
                if (vt.Surround(tp))
                {
                    t = vt;
                    break;
                }
            }
            if (t == null)
                return int.MinValue;
            return t.GetHeight(tp);
        }

        /// <summary>
        /// Only signals; the render itself runs later on the painting thread.
        /// </summary>
        public void UpdateBitmap()
        {
            RedrawHandle.Set();
        }

        bool disposed = false;
        protected bool m_bDrawingThreadRun;
        /// <summary>
        /// Sleeps until signalled, then checks the run flag again, because Dispose also signals
        /// just to wake the thread so it can exit.
        /// </summary>
        void paintingThread_TH()
        {
            while (m_bDrawingThreadRun)
            {
                RedrawHandle.WaitOne();
                if (m_bDrawingThreadRun)
                {
                    // The working bitmap is recreated only when missing or when the terrain size
                    // no longer matches.
                    if (m_bTempVoronoiBitmap == null || m_bTempVoronoiBitmap.Width != m_pTerrain.GetWidth() || m_bTempVoronoiBitmap.Height != m_pTerrain.GetHeight())
                        m_bTempVoronoiBitmap = new Bitmap(m_pTerrain.GetWidth(), m_pTerrain.GetHeight());
                    if (m_pTerrain == null)
                        return;
                    Graphics g = Graphics.FromImage(m_bTempVoronoiBitmap);
                    // Any exception during a pass, such as the triangle list changing while it is
                    // enumerated, makes continue restart the whole pass. Only a pass that finishes
                    // without one reaches break.
                    do
                    {
                        try
                        {
                            Program.Log("Rendering Started...");
                            foreach (VoronoiTriangle vt in m_lTriangleList)
                            {
                                vt.Draw(g, m_pTerrain.GetTerrainRenderer());
                            }
                            if (m_bFinal3D != null)
                                m_bFinal3D.Dispose();
                            m_bFinal3D = new Bitmap(400, 400);// 3D Immage
                            // Drawing 3D Immage
                            {
                                Graphics gg = Graphics.FromImage(m_bFinal3D);
                                gg.FillRectangle(new SolidBrush(Color.Black), 0, 0, 400, 400);
                                gg.DrawRectangle(new Pen(Color.Gray), 1, 1, 398, 398);
                                TreDRenderer.Draw3dBase(gg, 400, 400, m_pTerrain.GetWidth(), m_pTerrain.GetHeight());
                                foreach (VoronoiTriangle vt in m_lTriangleList)
                                {
                                    TreDRenderer.DrawMapTriangle(gg, vt, 400, 400, m_pTerrain.GetWidth(), m_pTerrain.GetHeight());
                                }
                                TreDRenderer.Draw3dAxis(gg, 400, 400, m_pTerrain.GetWidth(), m_pTerrain.GetHeight());
                                gg.Dispose();
                                gg = null;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                        break;
                    } while (true);
                    Program.Log("Rendering Complete...");
                    // A copy is published, so the next pass can draw into the working bitmap while
                    // Draw still shows this one.
                    m_bVoronoiBitmap = new Bitmap(m_bTempVoronoiBitmap);
                    // The form's redraw is marshalled to the UI thread; BeginInvoke returns
                    // without waiting.
                    Program.MF.BeginInvoke((MethodInvoker)Program.MF.RedrawMap);
                }
            }
        }

        /// <summary>
        /// With no points, shows a centred placeholder message. Otherwise it draws the last
        /// finished bitmap centred on the map's screen centre and scaled by the zoom, then outlines
        /// selected triangles on top.
        /// </summary>
        public void Draw(DrawTrasformation DM, Graphics graphicsObj, Size MapSize, bool DrawSelection, TerrainRenderer tr)
        {
            Rectangle mapRectangle = new Rectangle(0, 0, MapSize.Width, MapSize.Height);
            Rectangle backRect = DM.MtS_R(mapRectangle);

            Point CenterP = DrawTrasformation.GetCenterPoint(backRect);

            if (m_lVoronoiPoints.Count == 0)
            {
                Font fnt = new Font("Arial", 12);
                string s = "No Voronoi Points";
                Size si = TextRenderer.MeasureText(s, fnt);
                CenterP.X -= si.Width / 2;
                CenterP.Y -= si.Height / 2;
                graphicsObj.DrawString(s, fnt, new SolidBrush(Color.DarkGray), CenterP);
                return;
            }

            if (m_bVoronoiBitmap != null)
            {
                graphicsObj.TranslateTransform(CenterP.X, CenterP.Y);
                graphicsObj.ScaleTransform(DM.GetZoomF(), DM.GetZoomF());
                graphicsObj.DrawImage(m_bVoronoiBitmap, m_bVoronoiBitmap.Width / -2, m_bVoronoiBitmap.Height / -2);
                // Resetting the transform keeps the translate and scale from affecting the
                // selection outlines and anything the caller draws later.
                graphicsObj.ResetTransform();
            }
            foreach (VoronoiTriangle vt in m_lTriangleList)
            {
                if (vt.IsSelected())
                    vt.DrawSelection(DM, graphicsObj);
            }
        }

        /// <summary>
        /// Drops the shown bitmap and each triangle's cached rendering, then requests a full
        /// re-render.
        /// </summary>
        public void ClearRenderingBitmap()
        {
            m_bVoronoiBitmap = null;
            foreach (VoronoiTriangle vt in m_lTriangleList)
            {
                vt.ResetRenderedBitmap();
            }
            UpdateBitmap();
        }

        /// <summary>
        /// Writes all points before all triangles; ReadXML reads them back in that same order.
        /// </summary>
        public void SaveXML(XmlWriter writer)
        {
            foreach (DictionaryEntry de in m_lVoronoiPoints)
            {
                VoronoiPoint vp = (VoronoiPoint)de.Value;
                vp.Save(writer);
            }
            foreach (VoronoiTriangle vt in m_lTriangleList)
            {
                vt.Save(writer);
            }
        }

        /// <summary>
        /// Looks up by list position, which equals the id while keys are the consecutive 0..n-1
        /// that generation produces.
        /// </summary>
        public VoronoiPoint GetVoronoiPointById(int id)
        {
            return (VoronoiPoint)m_lVoronoiPoints.GetByIndex(id);
        }

        /// <summary>
        /// Runs correlation on its own thread and returns at once, so triangles may not be
        /// correlated yet when this call ends.
        /// </summary>
        public void CorrelateTrianglePoints()
        {
            Thread correlationThread = new Thread(CorrelateTrianglePoints_TH);
            correlationThread.Start();
        }

        public void CorrelateTrianglePoints_TH()
        {
            int j = 0;
            try
            {
                foreach (VoronoiTriangle vt in m_lTriangleList)
                {
                    // Progress is computed before the current triangle, so the last message shows
                    // just below 100%.
                    Program.Log("Correlating Triangles : (" + ((j * 100) / m_lTriangleList.Count) + "%)");
                    vt.Correlate(this);
                    j++;
                }
            }
            catch (Exception)
            {
                // The triangle list was replaced or cleared meanwhile; there is nothing left to correlate.
                return;
            }
            Program.Log("Correlate Complete.");
        }

        /// <summary>
        /// Reads VoronoiPoint elements while the reader sits on one, then VoronoiTriangle elements.
        /// Each Read call must advance the reader or the loop would not end. Triangles are then
        /// linked to their points in the background.
        /// </summary>
        public void ReadXML(XmlReader reader)
        {
            m_lVoronoiPoints.Clear();
            m_lTriangleList.Clear();
            while (reader.Name == "VoronoiPoint")
            {
                VoronoiPoint vp = new VoronoiPoint(this);
                vp.Read(reader);
                m_lVoronoiPoints.Add(vp.id, vp);
            }
            while (reader.Name == "VoronoiTriangle")
            {
                VoronoiTriangle vt = new VoronoiTriangle(this);
                vt.Read(reader);
                m_lTriangleList.Add(vt);
            }
            CorrelateTrianglePoints();
        }
    }
}
