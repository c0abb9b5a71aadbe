/*
 * A bitmap object whose visible content is a fill shown only through the dark pixels of its stroke
 * bitmap. Painting always uses black. Other objects carve into it or merge into it through
 * black-and-white masks made from their final render, placed at their centre and angle. While a
 * stroke is in progress, the render is a plain copy of the stroke bitmap.
 */
using System;
using System.Drawing;
using FantasyMaps.Filters;
using FantasyMaps.MapClasses;

namespace FantasyMaps.DrawingClasses
{
    class D_RenderBitmap : D_Bitmap
    {
        public D_RenderBitmap()
        {
            m_sName = "Render Bitmap";
        }

        public D_RenderBitmap(int X, int Y, int Width, int Height) : base(X, Y, Width, Height)
        {
            m_sName = "Render Bitmap";
        }

        public D_RenderBitmap(Bitmap src) : base(src)
        {
            m_sName = "Render Bitmap";
        }

        /// <summary>
        /// Returns false and leaves this bitmap unchanged when the other object has no render yet.
        /// </summary>
        public override bool CarveObject(DrawingObject dro)
        {
            Bitmap render = dro.GetFinalRenderBitmap();
            if (render == null)
                return false;
            Bitmap mask = F_GenericFilter.Convert_BW(render, false);
            CarveBitmap(mask, dro.GetCenter(), dro.Angle);
            return true;
        }

        public override bool MergeObject(DrawingObject dro)
        {
            Bitmap render = dro.GetFinalRenderBitmap();
            if (render == null)
                return false;
            Bitmap mask = F_GenericFilter.Convert_BW(render, false);
            EmbedBitmap(mask, dro.GetCenter(), dro.Angle, false);
            return true;
        }

        public override bool SupportGuiMode(PanelToolBox.GuiMode eGuiMode)
        {
            return eGuiMode == PanelToolBox.GuiMode.PAINT_RENDER || eGuiMode == PanelToolBox.GuiMode.ERASE;
        }

        /// <summary>
        /// Forces black on the caller's brush object itself, so painted pixels end up dark and show
        /// the fill once the mask is applied.
        /// </summary>
        public override void FinalizeStroke(int MapX, int MapY, D_Brush b, bool SourceCopy = false)
        {
            b.ForeColor = Color.Black;
            base.FinalizeStroke(MapX, MapY, b, SourceCopy);
        }

        /// <summary>
        /// Produces a rectangle with the same position, size, properties and filters, textured at
        /// 100 with the current render bitmap.
        /// </summary>
        public override DrawingObject ConvertToRectangleObject()
        {
            D_Rectangle RV = new D_Rectangle();
            RV.SetXY1(GetXY1());
            RV.Width = Width;
            RV.Height = Height;
            RV.CopyDrawingProperties(this);
            RV.CopyFilters(this);
            RV.SetTexture(m_oRenderBitmap, 100);
            return RV;
        }

        public override void UpdateRenderBitmap()
        {
            if (m_iWidth == 0 || m_iHeight == 0)
            {
                ResetRenderBitmap();
                return;
            }
            // During a stroke the bare stroke bitmap is shown without any fill, and the
            // light-immune bitmap is not reset.
            if (m_bStrokeInProgress == true)
            {
                m_oRenderBitmap = new Bitmap(m_oStrokeBitmap);
                return;
            }
            m_oRenderBitmap = new Bitmap(Math.Abs(m_iWidth), Math.Abs(m_iHeight));
            Graphics thegraphics = Graphics.FromImage(m_oRenderBitmap);
            Rectangle r = new Rectangle(0, 0, m_oRenderBitmap.Width, m_oRenderBitmap.Height);
            Brush brBack = DRW_FillConfig.GetBrush(this, m_oRenderBitmap.Size);
            if (brBack != null)
                thegraphics.FillRectangle(brBack, r);
            // Without a stroke bitmap the whole rectangle stays filled. Only the dark stroke pixels
            // show the fill: light ones (the open cells of a Donjon import) are dropped from the mask.
            if (m_oStrokeBitmap != null)
            {
                Bitmap mask = F_GenericFilter.ReplaceColor(m_oStrokeBitmap, Color.Black, Color.Transparent, 127, true);
                m_oRenderBitmap = F_GenericFilter.MaskBitmap(m_oRenderBitmap, mask, 0, 0, false);
            }
            ResetLightImmuneBitmap();
        }
        /// <summary>
        /// Unlike the shapes, the base class is not consulted: only the coordinate, fill and filter
        /// panels are shown.
        /// </summary>
        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            switch (id)
            {
                case PropertyPanel_Id.COORDS:
                case PropertyPanel_Id.FILL:
                case PropertyPanel_Id.FILTERS:
                    return true;
                default:
                    return false;
            }
        }
    }
}
