using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using FantasyMaps.MapClasses;
using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Polyline stored as a tree of BranchPoint nodes rooted at m_pFirstPoint; point indices used
    /// by GetPointN_R and Remove_R follow the tree's recursive order.
    /// </summary>
    class D_Branches : D_MultiplePointObject
    {
        protected BranchPoint m_pFirstPoint;
        protected BranchPoint m_pLastInserted;

        public D_Branches() : base()
        {
            m_sName = "Branches";
            m_oGME = new INS_Polygon(this);
            m_oDME = new GRB_Polygon(this);
            FillStyle = DrawingObject.FILL_STYLE.None;
        }

        public override void CopyCoords(DrawingObject src)
        {
            base.CopyCoords(src);
            if (!(src is D_Branches)) return;
            D_Branches orig = (D_Branches)src;
            // Throws if the source has no points, because m_pFirstPoint is null there; the whole
            // tree is cloned so the two objects share no nodes.
            m_pFirstPoint = orig.m_pFirstPoint.Clone_R();
        }
        public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
            base.SaveXML_body(seq, Filename, writer);

            if (m_pFirstPoint != null)
            {
                m_pFirstPoint.SaveXML_R(seq, Filename, writer);
            }
        }
        public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
            base.ReadXML_Body(seq, Filename, reader);

            // The tree is read only when the reader is already positioned on a BranchPoint start
            // element, that is, right after the base body; a shape saved empty loads with no
            // points.
            if (reader.Name == "BranchPoint" && reader.IsStartElement())
            {
                // (-1,-1) is only a placeholder; ReadXML_R overwrites it with the stored
                // coordinates.
                m_pFirstPoint = new BranchPoint(new Point(-1, -1));
                m_pFirstPoint.ReadXML_R(seq, Filename, reader);
            }
        }
        public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return (base.GetPropertyPanelVisible(id) ||
                    id == PropertyPanel_Id.COORDS ||
                    id == PropertyPanel_Id.BORDER ||
                    id == PropertyPanel_Id.SINGLEPOINT ||
                    id == PropertyPanel_Id.NOISE ||
                    id == PropertyPanel_Id.REGULARIZE ||
                    id == PropertyPanel_Id.FILTERS ||
                    id == PropertyPanel_Id.EFFECTS);
        }

        public override DrawingObject ConvertToPolyghonObject()
        {
            D_Polygon newObj = new D_Polygon();
            List<Point> ptArray = new List<Point>();

            if (m_pFirstPoint != null)
            {
                // The tree is flattened in traversal order, so the resulting polygon follows that
                // order and drops the branching.
                m_pFirstPoint.ToPointArray_R(ptArray);
            }
            foreach (Point pt in ptArray)
            {
                newObj.AddPoint(pt);
            }

            newObj.CopyDrawingProperties(this);
            newObj.CopyFilters(this);

            return newObj;
        }

        public override DrawingObject ConvertToFillableObject()
        {
            D_FilledBranches newObj = new D_FilledBranches();
            newObj.CopyDrawingProperties(this);
            newObj.CopyCoords(this);
            newObj.CopyFilters(this);
            return newObj;
        }

        public override int GetNumOfPoints()
        {
            if (m_pFirstPoint == null) return 0;
            return m_pFirstPoint.Length_R();
        }

        protected BranchPoint GetNearestPoint(Point p)
        {
            if (m_pFirstPoint == null) return null;
            return m_pFirstPoint.GetNearest_R(p);
        }

        /// <summary>
        /// Adds a point near the tree. It starts from the selected point or, if none is selected,
        /// from the nearest point, then either appends the new point as a child or splices it onto
        /// an existing edge so that branches keep their shape.
        /// </summary>
        public override Boolean AddPoint(Point Mappoint)
        {
            if (m_pFirstPoint == null)
            {
                m_pFirstPoint = new BranchPoint(Mappoint);
                m_pLastInserted = m_pFirstPoint;
                ResetRenderBitmap();
                UpdateBaseCoords();
                return true;
            }

            BranchPoint Ptr = null;
            int pos = m_oDME.GetSelectedPoint();
            if (pos == -1)
            {
                Ptr = GetNearestPoint(Mappoint);
            }
            else
            {
                Ptr = m_pFirstPoint.GetPointN_R(pos);
            }

            // Qui non apppaiono mai non dovrebbero apparire casi patologici
            if (Ptr == null)
            {
                return false;
            }

            BranchPoint Ptr_father = m_pFirstPoint.GetFather_R(Ptr);
            float min_dist_child = -1;
            BranchPoint Ptr_child = null;
            // Picks the child closest to Mappoint; -1 marks "no child seen yet", which is safe
            // because distances are never negative.
            foreach (BranchPoint p in Ptr.m_lChilds)
            {
                if (min_dist_child == -1)
                {
                    Ptr_child = p;
                    min_dist_child = DrawTrasformation.P2P_Distance(p.p, Mappoint);
                }
                else if (DrawTrasformation.P2P_Distance(p.p, Mappoint) < min_dist_child)
                {
                    Ptr_child = p;
                    min_dist_child = DrawTrasformation.P2P_Distance(p.p, Mappoint);
                }
            }

            BranchPoint newPoint = null;
            if (Ptr_father == null)
            {
                // Non c'e' punto padre quindi che inserisca direttamente 
                // come figlio di Ptr.
                //
                if (Ptr_child == null)
                {
                    Ptr.AddPoint(new BranchPoint(Mappoint));
                    ResetRenderBitmap();
                    UpdateBaseCoords();
                    return true;
                }
                else
                {
                    // Qui ci sono punti figli e non voglio che la nuova punto
                    // si unisca ad esempio come padre di un punto figlio ramificato in piu'
                    // direzioni perche cio che si genererebbe sarebbe qualcosa di assurdo
                    // per cui mi occupo di far generare questo punto come figlio del piu vicino
                    // aggiungendo anche lui come figlio.
                    //
                    int PtrChildPos = Ptr.m_lChilds.IndexOf(Ptr_child);
                    if (PtrChildPos == -1) return false;

                    newPoint = new BranchPoint(Mappoint);
                    newPoint.AddPoint(Ptr_child);
                    // The new point replaces the child in the same slot, so the order of siblings
                    // is kept and the old child hangs one level lower.
                    Ptr.m_lChilds[PtrChildPos] = newPoint;

                    ResetRenderBitmap();
                    UpdateBaseCoords();
                    return true;
                }
            }
            else
            {
                
                // Che il nuovo punto sia un figlio di Ptr o di Ptr_father non fa differenza
                // purche' l'angolo Ptr_f --> Pt sia minimo rispetto all'angolo
                // Ptr_f --> Ptr e Ptr_f -->Ptr_child (se Ptr_child = null)
                // ovviamente
                //
                Point Ptr_father_Location = Ptr_father.p;
                Point Ptr_Location = Ptr.p;
                if (Ptr_child == null)
                {
                    // Uno dei tre punti e' Null quindi che faccio ? 
                    // Provo con l'esclusione e con la distanza di Ptr da Ptr_father se questa
                    // e's minore o uguale di quella di Ptr_child sono sicuro che si va in Ptr,
                    // altrimenti no.
                    //
                    float Ptr_father_dist = DrawTrasformation.P2P_Distance(Ptr_father_Location, Ptr_Location);
                    float newP_dist = DrawTrasformation.P2P_Distance(Ptr_father_Location, Mappoint);
                    // Compares distances from the father, not angles: if the new point lies
                    // farther out than Ptr it extends Ptr, otherwise it falls between father and
                    // Ptr.
                    if (newP_dist > Ptr_father_dist)
                    {
                        // Ptr risulta essere piu vicino: se io provassi ad assegnare
                        // Pt_Father = Ptr ottengo un porco poiche' non esiste punto padre 
                        // di Pt.
                        //
                        newPoint = new BranchPoint(Mappoint);
                        Ptr.AddPoint(newPoint);
                        ResetRenderBitmap();
                        UpdateBaseCoords();
                        return true;
                    }
                    else
                    {
                        // Qui Ptr_father risulta essere piu vicino
                        // Sono cosi sicuro di attaccarczi il punto tra Ptr_father e				
                        // Ptr quindi che aggiungo il punto come figlio di Ptr_father
                        // e poi ci attacco ptr come figlio del newPoint.
                        //
                        // Ma Ptr dev'essere un figlio di Ptr_father e non il padre
                        // a quanto pare invece recursive-pazzesco.....
                        //
                        int PtrPos = Ptr_father.m_lChilds.IndexOf(Ptr);
                        if (PtrPos == -1) return false;

                        newPoint = new BranchPoint(Mappoint);
                        newPoint.AddPoint(Ptr);
                        Ptr_father.m_lChilds[PtrPos] = newPoint;

                        ResetRenderBitmap();
                        UpdateBaseCoords();
                        return true;
                    }
                }
                else
                {
                    // Qui non ci sono valori nulli... le possibliita sono tante e di seguito
                    // esploro la piu comune dei contorti.
                    //
                    double ang_s_f = DrawTrasformation.P2P_Angle(Ptr.p, Ptr_father_Location);
                    double ang_s_c = DrawTrasformation.P2P_Angle(Ptr.p, Ptr_child.p);
                    double ang_s_PtNew = DrawTrasformation.P2P_Angle(Ptr.p, Mappoint);

                    // Angles are compared as raw differences with no wrap-around, so directions on
                    // either side of the 0/360 seam may choose the other branch.
                    if (System.Math.Abs(ang_s_f - ang_s_PtNew) < System.Math.Abs(ang_s_c - ang_s_PtNew))
                    {
                        //Ptr_father risulta piu vicino e ci attacco Mappoint come padre di Ptr
                        int f = Ptr_father.m_lChilds.IndexOf(Ptr);
                        if (f == -1) return false;

                        newPoint = new BranchPoint(Mappoint);
                        newPoint.AddPoint(Ptr);
                        Ptr_father.m_lChilds[f] = newPoint;

                    }
                    else
                    {
                        // Ptr_child risulta piu vicino e ci attacco il punto tra ptr e il figlio
                        // esistendo di fatto Pt-1
                        //                        
                        int c = Ptr.m_lChilds.IndexOf(Ptr_child);
                        if (c == -1) return false;

                        newPoint = new BranchPoint(Mappoint);
                        newPoint.AddPoint(Ptr_child);
                        Ptr.m_lChilds[c] = newPoint;
                    }

                    ResetRenderBitmap();
                    UpdateBaseCoords();
                    return true;
                }
            }
        }

        /// <summary>
        /// Used while drawing a chain: each click attaches to the last point inserted, or to the
        /// selected point when one is selected, which starts a new branch.
        /// </summary>
        public override Boolean AttachPoint(Point Mappoint)
        {
            if (m_pFirstPoint == null)
            {
                m_pFirstPoint = new BranchPoint(Mappoint);
                m_pLastInserted = m_pFirstPoint;
            }
            else
            {
                if (m_oDME.GetSelectedPoint() == -1)
                {
                    if (m_pLastInserted == null) return false;
                    BranchPoint p = new BranchPoint(Mappoint);
                    // OnEndInsertion clears m_pLastInserted, so after an insertion ends a point
                    // must be selected before attaching again.
                    m_pLastInserted.AddPoint_R(p);
                    m_pLastInserted = p;
                }
                else
                {
                    BranchPoint Ptr = m_pFirstPoint.GetPointN_R(m_oDME.GetSelectedPoint());
                    if (Ptr == null) return false;

                    BranchPoint p = new BranchPoint(Mappoint);
                    Ptr.AddPoint(p);
                    m_pLastInserted = p;

                    //Il GetNearestPoint poi va a prendere il punto da attaccare cosi smetto di tenerlo selezionato.
                    m_oDME.UnselectSinglePoint();
                }
            }
            ResetRenderBitmap();
            UpdateBaseCoords();
            return true;
        }
        public override Boolean UpdateLastInsertedPoint(Point Mappoint)
        {
            if (m_pLastInserted != null)
            {
                // Returns whether the position really changed, but the bitmap and bounds are
                // rebuilt either way.
                Boolean modified = (m_pLastInserted.p != Mappoint );
                m_pLastInserted.p = Mappoint;
                ResetRenderBitmap();
                UpdateBaseCoords();
                return modified;
            }
            else return false;
        }
        public override Boolean CanInsertLastPoint()
        {
            if (m_pFirstPoint == null) return true;
            BranchPoint Ptr = m_pFirstPoint.getParentPoint_R(m_pLastInserted);
            if (Ptr == null) return true;//E' primo t1
            if (m_pLastInserted == null) return true;//non e il mio caso
            // A point within 5 map units of its parent counts as a duplicate and is refused, e.g.
            // parent (10,10) and last (13,13) gives a distance of about 4.2.
            if (DrawTrasformation.P2P_Distance(Ptr.p, m_pLastInserted.p) > 5) return true;
            return false;
        }
        public override Boolean DeleteLastPoint()
        {
            Boolean deleted = false;
            if (m_pFirstPoint == null) return deleted;

            // A root with no children is the only point, so deleting it empties the shape.
            if (!m_pFirstPoint.HasChilds())
            {
                m_pFirstPoint = null;
                m_pLastInserted = null;
                ResetRenderBitmap();
                UpdateBaseCoords();
                return true;
            }

            BranchPoint Ptr = m_pFirstPoint;
            while (Ptr.FirstChild().HasChilds()) Ptr = Ptr.FirstChild();
            Ptr.RemoveChildrens();
            deleted = true;
            ResetRenderBitmap();
            UpdateBaseCoords();

            return deleted;
        }
        public override Boolean DeletePoint(int pos)
        {
            if (pos < 0) return false;
            if (m_pFirstPoint == null) return false;

            ///  E' cancellato anche il punto 0
            if (pos == 0)
            {
                // The root may only be removed when it has exactly one child, which then becomes
                // the new root; a root that branches cannot be removed.
                if (!m_pFirstPoint.HasSingleChild()) return false;

                m_pFirstPoint = m_pFirstPoint.FirstChild();
                ResetRenderBitmap();
                UpdateBaseCoords();
                return true;
            }
            Boolean deleted = m_pFirstPoint.Remove_R(pos);
            if (deleted)
            {
                ResetRenderBitmap();
                UpdateBaseCoords();
            }

            return deleted;
        }
        public override Point GetFirstPoint()
        {
            if (m_pFirstPoint != null) return m_pFirstPoint.p;
            return new Point(-1, -1);
        }
        public override Point GetLastPoint()
        {
            if (m_pFirstPoint != null) return m_pFirstPoint.GetLastPoint_R();
            return new Point(-1, -1);
        }
        public override Point GetXY_N(int n)
        {
            // With an empty tree this returns (0,0), while an index out of range returns (-1,-1).
            if (m_pFirstPoint == null) return new Point(0, 0);
            BranchPoint Ptr = m_pFirstPoint.GetPointN_R(n);
            if (Ptr == null) return new Point(-1, -1);
            return Ptr.p;
        }
        public override Boolean SetXY_N(int n, Point MapPoint)
        {
            if (m_pFirstPoint == null) return false;
            BranchPoint Ptr = m_pFirstPoint.GetPointN_R(n);
            if (Ptr == null) return false;
            Boolean isModified = (Ptr.p != MapPoint);
            if (isModified)
            {
                Ptr.p = MapPoint;
                ResetRenderBitmap();
                UpdateBaseCoords();
            }
            return isModified;
        }
        public override void Move(int deltax, int deltay)
        {
            if (m_pFirstPoint != null)
            {
                m_pFirstPoint.Move_R(deltax, deltay);
            }
            UpdateBaseCoords();
        }
        public override void StopDrag()
        {
            base.StopDrag();
            UpdateBaseCoords();
        }

        public override void OnEndInsertion()
        {
            m_pLastInserted = null;
        }


        /// <summary>
        /// Keeps the base position and size equal to the bounding rectangle of the tree and calls
        /// OnChangeShape only when one of them actually changes; it must run after every edit to
        /// the points.
        /// </summary>
        protected void UpdateBaseCoords()
        {
            Rectangle rect = GetContainingRectangle();
            bool changed = false;

            changed |= (m_iMapX != rect.X);
            m_iMapX = rect.X;

            changed |= (m_iMapY != rect.Y);
            m_iMapY = rect.Y;

            changed |= (m_iWidth != rect.Width);
            m_iWidth = rect.Width;


            changed |= (m_iHeight != rect.Height);
            m_iHeight = rect.Height;

            if (changed)
            {
                OnChangeShape();
            }
        }


        public override Rectangle GetContainingRectangle()
        {
            // An empty tree yields an empty rectangle at (0,0); the recursion grows the rectangle
            // it is passed.
            Rectangle ret = new Rectangle();
            if (m_pFirstPoint != null)
            {
                ret = m_pFirstPoint.GetContainingRectangle_R(ret);
            }
            return ret;
        }

        public override void UpdateRenderBitmap()
        {
            Rectangle rect = GetContainingRectangle();
            // Inflated by the border thickness so that thick strokes at the edges are not clipped;
            // a zero size is forced to 1 because Bitmap refuses a width or height of 0.
            rect.Inflate(new Size(m_iBorderThickness, m_iBorderThickness));

            if (rect.Width == 0)
            {
                rect.Width = 1;
            }
            if (rect.Height == 0)
            {
                rect.Height = 1;
            }

            m_oRenderBitmap = new Bitmap(rect.Width, rect.Height);
            Graphics grp = Graphics.FromImage(m_oRenderBitmap);

            int x0 = rect.X;
            int y0 = rect.Y;

            DrawTrasformation DT = new DrawTrasformation();
            DT.SetPanelSize(rect.Size);
            // Center at half the size with zoom 100 maps the map coordinates, offset by x0 and y0,
            // one to one onto bitmap pixels.
            DT.SetDrawCenter(rect.Width / 2, rect.Height / 2);
            DT.SetZoom(100);

            // The line that effectivelly will be drawn are not what you see on map
            // In fact the lines that will be drawn are derived by another DrawingObject
            // witch the same prop of m_iBorderThickness, m_cBorderColorStart and m_cBorderColorEnd
            //
            D_Line l1 = new D_Line(0, 0, 0, 0);
            l1.CopyDrawingProperties(this);
            // The texture is removed so every segment draws with the border colors only.
            l1.RemoveTexture();

            
            if (m_pFirstPoint != null)
            {
                m_pFirstPoint.DrawLine_R(grp, DT, l1, x0, y0,
                    this.m_eLineStartStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded,
                    this.m_eLineEndStyle == DrawingObject.LINE_STARTEND_STYLE.Rounded);
            }

            // Only the Graphics is disposed here; the bitmap is kept as the render cache.
            grp.Dispose();
        }
    }
}
