/*
 * Hosts the map view. It is a double-buffered panel with its own vertical and horizontal scroll
 * bars that paints the current canvas, or a centred message when there is none. Clicks, drags and
 * scroll moves become changes to the draw centre and zoom kept on m_oCurrentCanvas.DT. Zooming,
 * panning and scrolling each set or clamp that centre, then call UpdateScrollBars and RedrawMap;
 * RedrawMap only invalidates, so all drawing happens in OnPaint. The enabled and visible flags
 * worked out by the margin methods reach the scroll bar controls only at paint time. A half-second
 * timer repaints while the canvas reports animations, and a rectangle selection that callers start
 * and end is drawn as a translucent overlay.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FantasyMaps.MapClasses;
using FantasyMaps.Lights;

namespace FantasyMaps
{
    internal class PanelCanvas : GUIPanel
    {
        /// <summary>
        /// Read by VerticalScollVisible and OrizontalScollVisible. ShowScrolls changes it without
        /// refreshing anything, so a new value only shows after the next scroll bar update and
        /// paint.
        /// </summary>
        private Boolean m_bShowScrolls = true;

        private VScrollBar vScroller = new VScrollBar();

        /// <summary>
        /// These flags are computed in SetVScrollMargins and SetHScrollMargins and copied onto the
        /// scroll bar controls in OnPaint; nothing sets the controls' Visible or Enabled directly.
        /// </summary>
        private Boolean m_bVScrollEnabled = true;
        private Boolean m_bVScrollVisible = true;

        private HScrollBar hScroller = new HScrollBar();

        private Boolean m_bHScrollEnabled = true;
        private Boolean m_bHScrollVisible = true;

        /// <summary>
        /// Set while UpdateScrollBars writes the scroll bar values; both Scroll handlers return at
        /// once while it is true.
        /// </summary>
        private Boolean m_bUpdatingScrollBars;

        /// <summary>
        /// Border used when clamping the centre and sizing the scroll ranges, in the same units as
        /// the canvas width and height. It is public, static and writable, so a change affects
        /// every PanelCanvas.
        /// </summary>
        public static int MAP_MARGIN = 20;

        private Font m_oFont = new Font("Arial", 8);

        private Color m_cBackColor = Color.Silver;

        /// <summary>
        /// Runs every 500 ms from construction on. The tick handler invalidates only when the
        /// canvas reports a positive AnimationCount, so a still map is not repainted by it.
        /// </summary>
        protected Timer AnimationTimer = new Timer();

        public void ShowScrolls(Boolean show)
        {
            m_bShowScrolls = show;
        }

        public void SetBackColor(Color newColor)
        {
            m_cBackColor = newColor;
        }
        /// <summary>
        /// Docking the bars right and bottom stretches their other dimension, so only the vertical
        /// bar's Width and the horizontal bar's Height (20 each) matter; GetUsefulWidth,
        /// GetUsefulHeight and OnPaint subtract them from the client area.
        /// </summary>
        public PanelCanvas()
        {
            this.Paint += this.OnPaint;
            this.Resize += PanelMap_Resize;
            // Every zoom, pan step and animated tick repaints the whole control, so double
            // buffering keeps those repaints from flickering.
            this.DoubleBuffered = true;

            vScroller.Dock = DockStyle.Right;
            vScroller.Width = 20;
            vScroller.Height = 200;
            vScroller.Name = "VScrollBar1";
            this.Controls.Add(vScroller);
            vScroller.Scroll += vScrollBar1_Scroll;

            hScroller.Dock = DockStyle.Bottom;
            hScroller.Width = 200;
            hScroller.Height = 20;
            hScroller.Name = "HScrollBar1";
            this.Controls.Add(hScroller);
            hScroller.Scroll += hScrollBar1_Scroll;

            InitializeAnimationTimer();
        }

        private void InitializeAnimationTimer()
        {
            AnimationTimer.Interval = 500;
            AnimationTimer.Enabled = true;
            AnimationTimer.Tick += AnimationTimerTick;
        }

        protected void AnimationTimerTick(Object sender, EventArgs e)
        {
            if (m_oCurrentCanvas != null && m_oCurrentCanvas.AnimationCount > 0)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// The scroll ranges depend on the client size, so they are rebuilt on every resize.
        /// </summary>
        private void PanelMap_Resize(object sender, EventArgs e)
        {
            UpdateScrollBars();
        }

        /// <summary>
        /// Clamps Value into Min..Max, with Max taken before Min, the reverse of Limit. If Min
        /// exceeds Max, the Min test wins for small values: (5, 3, 10) returns 10.
        /// </summary>
        public static int GetLimitedValue(int Value, int Max, int Min)
        {
            if (Value < Min)
            {
                return Min;
            }
            if (Value > Max)
            {
                return Max;
            }
            return Value;
        }
        /// <summary>
        /// Zooms in and recenters on the clicked screen point. The click is converted at the old
        /// scale, then the zoom is raised, so the visible extent is converted with the new one.
        /// </summary>
        public void ZoomMore(int panel_x, int panel_y)
        {
            if (m_oCurrentCanvas == null) return;
            if (m_oCurrentCanvas.DT == null) return;

            int NewCenterX = m_oCurrentCanvas.DT.StM_X(panel_x);
            int NewCenterY = m_oCurrentCanvas.DT.StM_Y(panel_y);

            m_oCurrentCanvas.DT.IncreaseZoom();

            int Minx;
            int Maxx;
            int Miny;
            int Maxy;

            // The visible size is passed through StM_Distance after IncreaseZoom, so the clamp
            // bounds use the new zoom while the click point used the old one.
            int UsefulWidth = m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth());
            int UsefulHeight = m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight());

            // When the canvas is narrower than the view, Minx equals Maxx equals half the width,
            // so the centre is pinned to the middle; a width of 400 gives 200 whatever was
            // clicked.
            if (m_oCurrentCanvas.GetWidth() < UsefulWidth)
            {
                Minx = m_oCurrentCanvas.GetWidth() / 2;
                Maxx = Minx;
            }
            else
            {
                // Otherwise the centre may run from half the view minus the margin to the width
                // minus half the view plus twice the margin. Example: with StM_Distance of half
                // the view at 300 and width 1000, Minx is 280 and Maxx is 740.
                Minx = m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth() / 2) - PanelCanvas.MAP_MARGIN;
                Maxx = m_oCurrentCanvas.GetWidth() - m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth() / 2) + 2 * PanelCanvas.MAP_MARGIN;
            }
            if (m_oCurrentCanvas.GetHeight() < UsefulHeight)
            {
                Miny = m_oCurrentCanvas.GetHeight() / 2;
                Maxy = Miny;
            }
            else
            {
                Miny = m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight() / 2) - PanelCanvas.MAP_MARGIN;
                Maxy = m_oCurrentCanvas.GetHeight() - m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight() / 2) + 2 * PanelCanvas.MAP_MARGIN;
            }
            // GetLimitedValue takes Max before Min, which is why the bounds are passed in this
            // order.
            m_oCurrentCanvas.DT.SetDrawCenter(GetLimitedValue(NewCenterX, Maxx, Minx), GetLimitedValue(NewCenterY, Maxy, Miny));

            // The scroll ranges depend on the zoom, so they are recomputed before the repaint is
            // requested.
            UpdateScrollBars();
            RedrawMap();
            Program.MF.UpdateZoomStatus();
        }

        /// <summary>
        /// As in ZoomMore, the click is converted at the current scale, and the center is clamped
        /// with the view size at the lowered zoom.
        /// </summary>
        public void ZoomLess(int panel_x, int panel_y)
        {
            if (m_oCurrentCanvas == null) return;
            if (m_oCurrentCanvas.DT == null) return;

            int NewCenterX = m_oCurrentCanvas.DT.StM_X(panel_x);
            int NewCenterY = m_oCurrentCanvas.DT.StM_Y(panel_y);

            m_oCurrentCanvas.DT.DecreaseZoom();

            int Minx;
            int Maxx;
            int Miny;
            int Maxy;

            int UsefulWidth = m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth());
            int UsefulHeight = m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight());

            // The branch choice is made again after DecreaseZoom, so a canvas that took one branch
            // before the zoom change may take the other after it.
            if (m_oCurrentCanvas.GetWidth() < UsefulWidth)
            {
                Minx = m_oCurrentCanvas.GetWidth() / 2;
                Maxx = Minx;
            }
            else
            {
                Minx = m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth() / 2) - PanelCanvas.MAP_MARGIN;
                Maxx = m_oCurrentCanvas.GetWidth() - m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth() / 2) + 2 * PanelCanvas.MAP_MARGIN;
            }
            if (m_oCurrentCanvas.GetHeight() < UsefulHeight)
            {
                Miny = m_oCurrentCanvas.GetHeight() / 2;
                Maxy = Miny;
            }
            else
            {
                Miny = m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight() / 2) - PanelCanvas.MAP_MARGIN;
                Maxy = m_oCurrentCanvas.GetHeight() - m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight() / 2) + 2 * PanelCanvas.MAP_MARGIN;
            }
            m_oCurrentCanvas.DT.SetDrawCenter(GetLimitedValue(NewCenterX, Maxx, Minx), GetLimitedValue(NewCenterY, Maxy, Miny));

            UpdateScrollBars();
            RedrawMap();
            Program.MF.UpdateZoomStatus();
        }

        /// <summary>
        /// Without a canvas or its DT, the point comes back unchanged rather than raising an error,
        /// so callers always receive a point.
        /// </summary>
        public Point FromScreenToMap(Point Screen)
        {
            if (m_oCurrentCanvas == null) return Screen;
            if (m_oCurrentCanvas.DT == null) return Screen;
            return m_oCurrentCanvas.DT.StM_P(Screen);
        }

        public Rectangle FromScreenToMap(Rectangle Screen)
        {
            if (m_oCurrentCanvas == null) return Screen;
            if (m_oCurrentCanvas.DT == null) return Screen;
            return m_oCurrentCanvas.DT.StM_R(Screen);
        }

        /// <summary>
        /// A new canvas brings its own size and draw centre, so the scroll ranges and positions are
        /// rebuilt before the repaint.
        /// </summary>
        protected override void OnChangeCanvas()
        {
            UpdateScrollBars();
            RedrawMap();
        }

        /// <summary>
        /// The point grabbed when panning starts, as converted by FromScreenToMap. Only OnStartPan
        /// sets it; Pan reads it but never moves it.
        /// </summary>
        Point m_pLastPanMapPoint;
        Boolean m_bPanning = false;
        /// <summary>
        /// Must come before Pan, because Pan does nothing while m_bPanning is false.
        /// </summary>
        public void OnStartPan(int screen_x, int screen_y)
        {
            m_pLastPanMapPoint = FromScreenToMap(new Point(screen_x, screen_y));
            m_bPanning = true;
        }
        public void OnEndPan()
        {
            m_bPanning = false;
        }
        public Boolean IsPanning()
        {
            return m_bPanning;
        }
        /// <summary>
        /// Mapx and Mapy must be converted the same way as the grabbed point. The centre moves
        /// against the drag: a delta of (30, -10) from the grabbed point shifts the centre by (-30,
        /// +10).
        /// </summary>
        public void Pan(int Mapx, int Mapy)
        {
            if (m_oCurrentCanvas == null) return;
            if (m_oCurrentCanvas.DT == null) return;

            if (m_bPanning)
            {
                Point DeltaPt = new Point();
                DeltaPt.X = Mapx - m_pLastPanMapPoint.X;
                DeltaPt.Y = Mapy - m_pLastPanMapPoint.Y;
                int newx = m_oCurrentCanvas.DT.GetDrawCenterX() - DeltaPt.X;
                int newy = m_oCurrentCanvas.DT.GetDrawCenterY() - DeltaPt.Y;
                // The margin on the far side is single, not double as in the zoom methods.
                int Minx = m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth() / 2) - PanelCanvas.MAP_MARGIN;
                int Maxx = m_oCurrentCanvas.GetWidth() - m_oCurrentCanvas.DT.StM_Distance(GetUsefulWidth() / 2) + PanelCanvas.MAP_MARGIN;
                // When the view is wider than the canvas, Minx can exceed the middle and Maxx can
                // fall below it. Pulling each bound to the middle guarantees Minx <= Maxx and
                // keeps a small canvas centred.
                if (Minx > m_oCurrentCanvas.GetWidth() / 2) Minx = m_oCurrentCanvas.GetWidth() / 2;
                if (Maxx < m_oCurrentCanvas.GetWidth() / 2) Maxx = m_oCurrentCanvas.GetWidth() / 2;

                int Miny = m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight() / 2) - PanelCanvas.MAP_MARGIN;
                int Maxy = m_oCurrentCanvas.GetHeight() - m_oCurrentCanvas.DT.StM_Distance(GetUsefulHeight() / 2) + PanelCanvas.MAP_MARGIN;
                if (Miny > m_oCurrentCanvas.GetHeight() / 2) Miny = m_oCurrentCanvas.GetHeight() / 2;
                if (Maxy < m_oCurrentCanvas.GetHeight() / 2) Maxy = m_oCurrentCanvas.GetHeight() / 2;

                // Min is tested first, but since Minx <= Maxx after the adjustment above, the
                // order of the two tests cannot change the result.
                if (newx < Minx) newx = Minx;
                if (newx > Maxx) newx = Maxx;

                if (newy < Miny) newy = Miny;
                if (newy > Maxy) newy = Maxy;

                m_oCurrentCanvas.DT.SetDrawCenter(newx, newy);
                // The grabbed point stays the reference: under the new centre it lies under the
                // cursor again, so the next move (read with that centre) adds only the further drag.

                UpdateScrollBars();
                RedrawMap();
            }
        }

        /// <summary>
        /// While this is set, OnPaint overlays the rectangle from m_pStartPoint to the live cursor.
        /// Nothing in this class repaints during the drag, so the overlay moves only when something
        /// invalidates the panel.
        /// </summary>
        Boolean m_bSelecting = false;
        /// <summary>
        /// OnPaint pairs it with PointToClient(Cursor.Position), so it is treated as a client-area
        /// point.
        /// </summary>
        Point m_pStartPoint;
        public Boolean IsSelecting()
        {
            return m_bSelecting;
        }
        public void ResetSelecting()
        {
            m_bSelecting = false;
        }
        public void StartRectangleSelection(Point ScreenPoint)
        {
            m_pStartPoint = ScreenPoint;
            m_bSelecting = true;
        }
        /// <summary>
        /// Width and height are the end minus the start and are not normalised. Start (100, 80) and
        /// end (40, 120) give X 100, Y 80, width -60, height 40.
        /// </summary>
        public Rectangle EndRectangleSelection(Point ScreenPoint)
        {
            m_bSelecting = false;
            return new Rectangle(m_pStartPoint.X, m_pStartPoint.Y, ScreenPoint.X - m_pStartPoint.X, ScreenPoint.Y - m_pStartPoint.Y);
        }
        /// <summary>
        /// Same clamp as GetLimitedValue, but with Min before Max.
        /// </summary>
        private int Limit(int Value, int Min, int Max)
        {
            if (Value < Min) return Min;
            if (Value > Max) return Max;
            return Value;
        }
        /// <summary>
        /// The ranges are set first so the new values can be clamped into them; ScrollBar.Value
        /// throws when set outside Minimum..Maximum, hence Limit. Each position is the draw centre
        /// passed through MtS_Distance, and the handlers convert back with StM_Distance.
        /// </summary>
        private void UpdateScrollBars()
        {
            m_bUpdatingScrollBars = true;
            SetHScrollMargins();
            SetVScrollMargins();
            if (m_oCurrentCanvas == null) return;
            if (m_oCurrentCanvas.DT == null) return;

            hScroller.Value = Limit(m_oCurrentCanvas.DT.MtS_Distance(m_oCurrentCanvas.DT.GetDrawCenterX()), hScroller.Minimum, hScroller.Maximum);
            vScroller.Value = Limit(m_oCurrentCanvas.DT.MtS_Distance(m_oCurrentCanvas.DT.GetDrawCenterY()), vScroller.Minimum, vScroller.Maximum);
            m_bUpdatingScrollBars = false;
        }
        /// <summary>
        /// Changes only the vertical centre. The bar's own range already bounds NewValue, so no
        /// further clamp is applied, and the ranges are not rebuilt because the zoom is unchanged.
        /// </summary>
        private void vScrollBar1_Scroll(Object sender, ScrollEventArgs e)
        {
            if (m_bUpdatingScrollBars) return;
            if (m_oCurrentCanvas == null) return;
            if (m_oCurrentCanvas.DT == null) return;

            // Scroll events that leave the value unchanged cause no redraw.
            if (e.OldValue != e.NewValue)
            {
                m_oCurrentCanvas.DT.SetDrawCenterY(m_oCurrentCanvas.DT.StM_Distance(e.NewValue));
                RedrawMap();
            }
        }
        /// <summary>
        /// Horizontal twin of the vertical handler: it sets only the horizontal centre, converted
        /// back through StM_Distance.
        /// </summary>
        private void hScrollBar1_Scroll(Object sender, ScrollEventArgs e)
        {
            if (m_bUpdatingScrollBars) return;
            if (m_oCurrentCanvas == null) return;
            if (m_oCurrentCanvas.DT == null) return;

            if (e.OldValue != e.NewValue)
            {
                m_oCurrentCanvas.DT.SetDrawCenterX(m_oCurrentCanvas.DT.StM_Distance(e.NewValue));
                RedrawMap();
            }
        }
        public override void RedrawMap()
        {
            this.Invalidate();
        }

       /// <summary>
       /// Uses VerticalScollVisible rather than vScroller.Visible, so the size is already correct
       /// in the margin methods, before OnPaint copies the flags onto the controls.
       /// </summary>
       public int GetUsefulWidth()
        {
            if (VerticalScollVisible())
            {
                return this.ClientRectangle.Width - vScroller.Width;
            }
            else
            {
                return this.ClientRectangle.Width;
            }
        }

        public int GetUsefulHeight()
        {
            if (OrizontalScollVisible())
            {
                return this.ClientRectangle.Height - hScroller.Height;
            }
            else
            {
                return this.ClientRectangle.Height;
            }
        }

        public Size GetUsefulSize()
        {
            return new Size(GetUsefulWidth(), GetUsefulHeight());
        }
        /// <summary>
        /// With no canvas, both flags become false and the bar disappears at the next paint. With a
        /// canvas but a null DT, the flags keep their previous values.
        /// </summary>
        private void SetVScrollMargins()
        {
            if (m_oCurrentCanvas == null)
            {
                m_bVScrollEnabled = false;
                m_bVScrollVisible = false;
                this.Invalidate();
                return;
            }
            if (m_oCurrentCanvas.DT == null) return;

            int UsefulHeight = GetUsefulHeight();
            m_bVScrollVisible = VerticalScollVisible();
            // Enabled only when the canvas height passed through MtS_Distance exceeds the useful
            // height. Map size therefore decides Enabled, while Visible depends only on having a
            // canvas and on ShowScrolls.
            m_bVScrollEnabled = m_oCurrentCanvas.DT.MtS_Distance(m_oCurrentCanvas.GetHeight()) > UsefulHeight;
            if (m_bVScrollEnabled)
            {
                // The range covers every allowed centre. If MtS_Distance(-20) is -20,
                // MtS_Distance(1040) is 1040 and the view is 400 high, Minimum is 180 and Maximum
                // is 840. When disabled, the previous range stays.
                vScroller.Minimum = m_oCurrentCanvas.DT.MtS_Distance(-1 * PanelCanvas.MAP_MARGIN) + UsefulHeight / 2;
                vScroller.Maximum = m_oCurrentCanvas.DT.MtS_Distance(m_oCurrentCanvas.GetHeight() + 2 * PanelCanvas.MAP_MARGIN) - UsefulHeight / 2;
            }
            this.Invalidate();
            return;
        }

        /// <summary>
        /// Horizontal twin of SetVScrollMargins, using the canvas width and the useful width.
        /// </summary>
        private void SetHScrollMargins()
        {
            if (m_oCurrentCanvas == null)
            {
                m_bHScrollEnabled = false;
                m_bHScrollVisible = false;
                this.Invalidate();
                return;
            }
            if (m_oCurrentCanvas.DT == null) return;

            int UsefulWidth = GetUsefulWidth();
            m_bHScrollVisible = OrizontalScollVisible();
            m_bHScrollEnabled = m_oCurrentCanvas.DT.MtS_Distance(m_oCurrentCanvas.GetWidth()) > UsefulWidth;
            if (m_bHScrollEnabled)
            {
                hScroller.Minimum = m_oCurrentCanvas.DT.MtS_Distance(-1 * PanelCanvas.MAP_MARGIN) + UsefulWidth / 2;
                hScroller.Maximum = m_oCurrentCanvas.DT.MtS_Distance(m_oCurrentCanvas.GetWidth() + 2 * PanelCanvas.MAP_MARGIN) - UsefulWidth / 2;
            }
            this.Invalidate();
            return;
        }
        
        /// <summary>
        /// The scroll flags are applied to the controls first, so the background fill and
        /// GetUsefulSize agree with the bars that are actually shown. The canvas then draws itself
        /// into the useful size.
        /// </summary>
        private void OnPaint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            System.Drawing.Brush oBackBrush = new SolidBrush(m_cBackColor);
            Rectangle r = this.ClientRectangle;

            hScroller.Visible = m_bHScrollVisible;
            vScroller.Visible = m_bVScrollVisible;
            hScroller.Enabled = m_bHScrollEnabled;
            vScroller.Enabled = m_bVScrollEnabled;
            // Reads the Visible values set just above, so the filled area stops where the bars
            // begin.
            if (vScroller.Visible) r.Width -= vScroller.Width;
            if (hScroller.Visible) r.Height -= hScroller.Height;
            g.FillRectangle(oBackBrush, r);


            if (m_oCurrentCanvas == null)
            {
                StringFormat oStringFormat = new StringFormat();
                oStringFormat.LineAlignment = StringAlignment.Center;
                oStringFormat.Alignment = StringAlignment.Center;
                String message = "No Canvas Loaded";
                // A client build shows different waiting text when no canvas is loaded.
                if (Program.IsClient)
                {
                    message = "Waiting For Map Activation";
                }
                // The text sits in a 30-pixel band across the vertical middle, inset 5 pixels on
                // each side, measured on the full control size.
                e.Graphics.DrawString(message, m_oFont, new System.Drawing.SolidBrush(Color.Black), new Rectangle(new Point(5,this.Height/2-15),new Size(this.Width-10,30)), oStringFormat);
            }
            else
            {
                m_oCurrentCanvas.Draw(GetUsefulSize(), g, true, true, true, true, true);
            }

            if (m_bSelecting)
            {
                // An alpha of 50 makes both the fill and the outline translucent, so the map stays
                // visible under the selection.
                Color filter_color = Color.FromArgb(50, Color.Gray);
                Brush oFilterBrush = new SolidBrush(filter_color);
                g.FillRectangle(oFilterBrush, DrawTrasformation.P2P_Rectangle(m_pStartPoint, this.PointToClient(Cursor.Position)));

                Pen selectPen = new Pen(Color.FromArgb(50, Color.DarkGray));
                g.DrawRectangle(selectPen, DrawTrasformation.P2P_Rectangle(m_pStartPoint, this.PointToClient(Cursor.Position)));
            }

        }
        /// <summary>
        /// Both tests are identical: the bars exist only with a canvas and with ShowScrolls on,
        /// whatever the map size.
        /// </summary>
        private Boolean VerticalScollVisible()
        {
            return (m_oCurrentCanvas != null && m_bShowScrolls);
        }
        private Boolean OrizontalScollVisible()
        {
            return (m_oCurrentCanvas != null && m_bShowScrolls);
        }
    }
}
