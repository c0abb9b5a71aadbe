using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using FantasyMaps.MapClasses;
using FantasyMaps.DragManagementEngine;
using FantasyMaps.Filters;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Base of everything placed on a canvas: position and size in map units, rotation, selection,
    /// an optional embedded object (a light), insertion through m_oGME and dragging through m_oDME,
    /// and the common part of the XML format. The defaults treat the object as the rectangle
    /// (X, Y, Width, Height); subclasses override what their shape needs.
    /// </summary>
    public abstract class DrawingObject
    {
        #region Nested enums
        /// <summary>
        /// How a texture is laid out along one axis.
        /// </summary>
        public enum TextureAlignType
        {
            Stretched, Tiled, Single, TiledRandom, TiledSpecular
        }

        /// <summary>
        /// Order fixed by the fill style combo (index cast both ways).
        /// </summary>
        public enum FILL_STYLE
        {
            None, Solid, Hatched, Shaded, Texture, ExGrid, RectGrid
        }

        /// <summary>
        /// Order fixed by the border style combo (index cast both ways).
        /// </summary>
        public enum LINE_STYLE
        {
            None, Solid, Dashed, Dotted, DashDotted
        }

        public enum LINE_STARTEND_STYLE
        {
            Square, Rounded
        }

        /// <summary>
        /// Same numbers as the background radio buttons: 0 transparent, 1 solid colour, 2 texture.
        /// </summary>
        public enum eBackgroundStyle
        {
            Transparent, Solid, Texture
        }
        #endregion

        #region Fields
        protected string m_sName = "";
        protected int m_iMapX;
        protected int m_iMapY;
        protected int m_iWidth;
        protected int m_iHeight;
        /// <summary>
        /// Rotation in degrees around the centre, clockwise on screen.
        /// </summary>
        protected int m_iRotAngle;
        protected bool m_bInvisible = false;
        protected bool m_bSelected = false;

        /// <summary>
        /// Mouse insertion engine; null for objects that are never inserted by hand.
        /// </summary>
        protected INS_Generic m_oGME = null;
        /// <summary>
        /// Drag and handle engine; null when the object has no handles.
        /// </summary>
        protected GRB_Generic m_oDME = null;

        /// <summary>
        /// The object carried by this one (a light). Its coordinates are map coordinates and it
        /// moves with its holder.
        /// </summary>
        protected DrawingObject m_oEmbeddedObject = null;

        // terrain object settings: target height, radius of influence in map units, random
        // variation of the height in percent, and whether the height adds to the ground's own
        protected int m_iTerrainObjectHeight = 1000;
        protected int m_iTerrainObjectSize = 50;
        protected int m_iTerrainObjectFuzzyness = 0;
        protected bool m_bTerrainObjectRelative = true;

        private bool m_bExpanded = false;
        private bool m_bMark = false;
        private Guid m_gObjectGuid;
        private Layer m_oParentLayer = null;
        private DrawingObject m_oParentObject = null;
        #endregion

        #region Constructors
        protected DrawingObject()
        {
            m_gObjectGuid = Guid.NewGuid();
        }

        protected DrawingObject(int X, int Y) : this()
        {
            m_iMapX = X;
            m_iMapY = Y;
        }
        #endregion

        #region Properties
        public virtual int Width
        {
            get { return m_iWidth; }
            set { m_iWidth = value; OnChangeXY2(); }
        }

        public virtual int Height
        {
            get { return m_iHeight; }
            set { m_iHeight = value; OnChangeXY2(); }
        }

        public virtual int Angle
        {
            get { return m_iRotAngle; }
            set { m_iRotAngle = value; }
        }

        public bool Invisible
        {
            get { return m_bInvisible; }
            set { m_bInvisible = value; }
        }

        /// <summary>
        /// Whether the object's node is open in the layer tree.
        /// </summary>
        public bool Expanded
        {
            get { return m_bExpanded; }
            set { m_bExpanded = value; }
        }

        /// <summary>
        /// Scratch flag for mark-and-sweep deletes (Layer.MarkAllObjects / DeleteMarkedObjects).
        /// </summary>
        public bool Mark
        {
            get { return m_bMark; }
            set { m_bMark = value; }
        }

        /// <summary>
        /// Identity of the object across save/load and the network; a clone gets a new one.
        /// </summary>
        public Guid ObjectGuid
        {
            get { return m_gObjectGuid; }
            set { m_gObjectGuid = value; }
        }

        public Layer ParentLayer
        {
            get { return m_oParentLayer; }
            set { m_oParentLayer = value; }
        }

        /// <summary>
        /// The object that holds this one: the group it belongs to, or the object this light is
        /// embedded in. Null for top-level objects.
        /// </summary>
        public DrawingObject ParentObject
        {
            get { return m_oParentObject; }
            set { m_oParentObject = value; }
        }

        public bool RotationSupported
        {
            get { return m_oDME != null && m_oDME.RotationSupported; }
        }

        public int TerrainObjectHeight
        {
            get { return m_iTerrainObjectHeight; }
            set { m_iTerrainObjectHeight = value; }
        }

        public int TerrainObjectSize
        {
            get { return m_iTerrainObjectSize; }
            set { m_iTerrainObjectSize = value; }
        }

        public int TerrainObjectFuzzyness
        {
            get { return m_iTerrainObjectFuzzyness; }
            set { m_iTerrainObjectFuzzyness = value; }
        }

        public bool TerrainObjectRelative
        {
            get { return m_bTerrainObjectRelative; }
            set { m_bTerrainObjectRelative = value; }
        }
        #endregion

        #region Name
        public virtual string GetName()
        {
            return m_sName;
        }

        public virtual void SetName(string sName)
        {
            m_sName = sName;
        }

        /// <summary>
        /// Names a pasted copy after the object it was cloned from.
        /// </summary>
        public void SetupNameAfterClone(string s)
        {
            m_sName = "Copy of " + s;
        }
        #endregion

        #region Property panels
        /// <summary>
        /// Every object can carry an embedded light unless a subclass says otherwise; the other
        /// panels are added by the subclasses.
        /// </summary>
        public virtual bool GetPropertyPanelVisible(PropertyPanel_Id id)
        {
            return id == PropertyPanel_Id.EMB_LIGHT;
        }

        /// <summary>
        /// Whether the paint tool mode can work on this object; only bitmap objects can.
        /// </summary>
        public virtual bool SupportGuiMode(PanelToolBox.GuiMode eGuiMode)
        {
            return false;
        }
        #endregion

        #region Coordinates
        public int GetX1()
        {
            return m_iMapX;
        }

        public int GetY1()
        {
            return m_iMapY;
        }

        public Point GetXY1()
        {
            return new Point(m_iMapX, m_iMapY);
        }

        /// <summary>
        /// Places the top-left corner; an embedded object moves by the same amount.
        /// </summary>
        public virtual void SetXY1(Point MapPoint)
        {
            int dx = MapPoint.X - m_iMapX;
            int dy = MapPoint.Y - m_iMapY;
            m_iMapX = MapPoint.X;
            m_iMapY = MapPoint.Y;
            if (m_oEmbeddedObject != null && (dx != 0 || dy != 0))
                m_oEmbeddedObject.Move(dx, dy);
        }

        public void SetXY1(int MapX, int MapY)
        {
            SetXY1(new Point(MapX, MapY));
        }

        /// <summary>
        /// Places the opposite corner. Width and height may become negative (a line drawn to
        /// the left keeps its direction).
        /// </summary>
        public virtual void SetXY2(Point MapPoint)
        {
            m_iWidth = MapPoint.X - m_iMapX;
            m_iHeight = MapPoint.Y - m_iMapY;
            OnChangeXY2();
        }

        public void SetXY2(int MapX, int MapY)
        {
            SetXY2(new Point(MapX, MapY));
        }

        /// <summary>
        /// Called after the size or the second point changed; subclasses drop cached renders here.
        /// </summary>
        protected virtual void OnChangeXY2()
        {
        }

        public virtual void CompleteSetCoords(int X1, int Y1, int Width, int Height, int Angle)
        {
            SetXY1(new Point(X1, Y1));
            m_iWidth = Width;
            m_iHeight = Height;
            m_iRotAngle = Angle;
            OnChangeXY2();
        }

        /// <summary>
        /// Goes through SetXY1, so subclasses that place children or points there move them too.
        /// </summary>
        public virtual void Move(int deltax, int deltay)
        {
            SetXY1(new Point(m_iMapX + deltax, m_iMapY + deltay));
        }

        /// <summary>
        /// Changes the size by the given deltas (negative shrinks).
        /// </summary>
        public void Shrink(int dx, int dy)
        {
            if (dx == 0 && dy == 0)
                return;
            m_iWidth += dx;
            m_iHeight += dy;
            OnChangeXY2();
        }

        /// <summary>
        /// Turns the object by a quarter turn; the angle is kept in 0..359.
        /// </summary>
        public void Rotate90(bool bCCW)
        {
            int a = m_iRotAngle + (bCCW ? -90 : 90);
            Angle = ((a % 360) + 360) % 360;
        }

        /// <summary>
        /// Moves the object so that its centre lies on p.
        /// </summary>
        public void CenterOn(Point p)
        {
            SetXY1(new Point(p.X - m_iWidth / 2, p.Y - m_iHeight / 2));
        }

        /// <summary>
        /// The (X, Y, Width, Height) rectangle with negative sizes turned around.
        /// </summary>
        public Rectangle GetPositiveRectangle()
        {
            int x = (m_iWidth < 0) ? m_iMapX + m_iWidth : m_iMapX;
            int y = (m_iHeight < 0) ? m_iMapY + m_iHeight : m_iMapY;
            return new Rectangle(x, y, Math.Abs(m_iWidth), Math.Abs(m_iHeight));
        }

        /// <summary>
        /// The area the object's render covers (unrotated).
        /// </summary>
        public virtual Rectangle GetContainingRectangle()
        {
            return GetPositiveRectangle();
        }

        /// <summary>
        /// Centre of the position rectangle.
        /// </summary>
        public Point GetCenterPoint()
        {
            Rectangle r = GetPositiveRectangle();
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>
        /// Centre of the containing rectangle, i.e. where the render bitmap is centred.
        /// </summary>
        public virtual Point GetCenter()
        {
            Rectangle r = GetContainingRectangle();
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        public virtual bool PointInside(Point p)
        {
            return DrawTrasformation.InsideRectangle(p, GetPositiveRectangle());
        }

        /// <summary>
        /// Distance from the first to the second point (for pies: the radius).
        /// </summary>
        public virtual double GetRadius()
        {
            Point p1 = GetFirstPoint();
            Point p2 = GetSecondPoint();
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
        #endregion

        #region Points
        // By default an object has two points: the first corner and the opposite one.

        public virtual Point GetFirstPoint()
        {
            return GetXY1();
        }

        public virtual Point GetSecondPoint()
        {
            return new Point(m_iMapX + m_iWidth, m_iMapY + m_iHeight);
        }

        public virtual Point GetThirdPoint()
        {
            return GetSecondPoint();
        }

        public virtual Point GetLastPoint()
        {
            return GetSecondPoint();
        }

        public void SetFirstPoint(Point p)
        {
            SetXY1(p);
        }

        public virtual void SetSecondPoint(Point p)
        {
            SetXY2(p);
        }

        public virtual void SetThirdPoint(Point p)
        {
            SetXY2(p);
        }

        public virtual int GetNumOfPoints()
        {
            return 2;
        }

        public virtual Point[] GetPointVector()
        {
            return new Point[] { GetFirstPoint(), GetSecondPoint() };
        }

        /// <summary>
        /// Point n (0-based); (0,0) when n is out of range.
        /// </summary>
        public virtual Point GetXY_N(int n)
        {
            if (n == 0)
                return GetFirstPoint();
            if (n == 1)
                return GetSecondPoint();
            return new Point(0, 0);
        }

        /// <summary>
        /// Moves point n; returns true when something changed.
        /// </summary>
        public virtual bool SetXY_N(int n, Point MapPoint)
        {
            if (n < 0 || n > 1 || GetXY_N(n) == MapPoint)
                return false;
            if (n == 0)
                SetXY1(MapPoint);
            else
                SetXY2(MapPoint);
            return true;
        }
        #endregion

        #region Selection
        public bool IsSelected()
        {
            return m_bSelected;
        }

        /// <summary>
        /// Returns true when the object was not selected before.
        /// </summary>
        public bool SetSelected()
        {
            bool bChanged = !m_bSelected;
            m_bSelected = true;
            return bChanged;
        }

        /// <summary>
        /// Unselects the object unless it is pObjException; with bRecursive also its embedded and
        /// master objects. Returns true when any selection changed.
        /// </summary>
        public bool Unselect(bool bRecursive, DrawingObject pObjException = null)
        {
            bool bChanged = false;
            if (this != pObjException && m_bSelected)
            {
                m_bSelected = false;
                bChanged = true;
            }
            if (bRecursive)
            {
                if (m_oEmbeddedObject != null)
                    bChanged |= m_oEmbeddedObject.Unselect(true, pObjException);
                DrawingObject m = GetMasterObject();
                if (m != null)
                    bChanged |= m.Unselect(true, pObjException);
            }
            return bChanged;
        }

        /// <summary>
        /// Point hit test in map coordinates. Without a drag engine the position rectangle is
        /// used; otherwise the engine decides (for polygons it tests the shape, for most others
        /// only the handles, which is why those subclasses override this).
        /// </summary>
        public virtual bool HitTest(DrawTrasformation DT, int MapX, int MapY)
        {
            if (m_bInvisible)
                return false;
            if (m_oDME == null)
                return DrawTrasformation.InsideRectangle(new Point(MapX, MapY), GetPositiveRectangle());
            return m_oDME.HitTest(DT, MapX, MapY);
        }

        /// <summary>
        /// Rubber-band hit test; a negative width asks for the object to lie wholly inside.
        /// </summary>
        public bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            if (m_bInvisible)
                return false;
            if (m_oDME == null)
                return mapRectangle.IntersectsWith(GetPositiveRectangle());
            return m_oDME.HitTest(DT, mapRectangle);
        }

        /// <summary>
        /// Selects the object caught by a rubber band; returns true when the selection changed.
        /// </summary>
        public bool Select(DrawTrasformation DT, Rectangle mapRectangle)
        {
            bool bChanged = SetSelected();
            if (m_oDME != null)
                bChanged |= m_oDME.Select(DT, mapRectangle);
            return bChanged;
        }

        /// <summary>
        /// Click selection: the embedded object is tried first because it is drawn on top.
        /// Returns true when the click hit this object or its embedded one.
        /// </summary>
        public bool Select(DrawTrasformation DT, int MapX, int MapY, bool bAddSelection)
        {
            if (m_oEmbeddedObject != null && m_oEmbeddedObject.Select(DT, MapX, MapY, bAddSelection))
                return true;
            if (!HitTest(DT, MapX, MapY))
                return false;
            SetSelected();
            if (m_oDME != null)
                m_oDME.Select(DT, MapX, MapY);
            return true;
        }

        public void DrawSelection(DrawTrasformation DT, Graphics graphicsObj)
        {
            if (m_bSelected && m_oDME != null)
                m_oDME.DrawSelection(DT, graphicsObj);
            if (m_oEmbeddedObject != null)
                m_oEmbeddedObject.DrawSelection(DT, graphicsObj);
            DrawingObject m = GetMasterObject();
            if (m != null)
                m.DrawSelection(DT, graphicsObj);
        }
        #endregion

        #region Drawing
        /// <summary>
        /// The base draws only the embedded object, and only when asked (the lights pass).
        /// </summary>
        public virtual void Draw(DrawTrasformation DT, Graphics graphicsObj, bool bDrawEmbeddedObject = false)
        {
            if (m_bInvisible)
                return;
            if (bDrawEmbeddedObject && m_oEmbeddedObject != null)
                m_oEmbeddedObject.Draw(DT, graphicsObj, true);
        }

        /// <summary>
        /// Draws the parts that lights must not change into dst; nothing by default.
        /// </summary>
        public virtual void DrawLightImmuneBitmap(Bitmap dst, int offX, int offY)
        {
        }

        /// <summary>
        /// The rendered image (unrotated, centred on GetCenter); null for objects without one.
        /// </summary>
        public virtual Bitmap GetFinalRenderBitmap()
        {
            return null;
        }

        /// <summary>
        /// Colour of map pixel (MapX, MapY) once this object's light falls on it; objects that
        /// are not lights leave it unchanged.
        /// </summary>
        public virtual Color ActivateLight(int MapX, int MapY, Color c)
        {
            return c;
        }
        #endregion

        #region Insertion
        public void SetGME(INS_Generic gme)
        {
            m_oGME = gme;
        }

        /// <summary>
        /// Feeds a click to the insertion engine; true when the insertion is finished.
        /// </summary>
        public bool OnAddPoint(int MapX, int MapY, bool ForceFinish)
        {
            if (m_oGME == null)
                return true;
            return m_oGME.OnAddPoint(MapX, MapY, ForceFinish);
        }

        public void OnMouseMove(int MapX, int MapY, MouseButtons button)
        {
            if (m_oGME != null)
                m_oGME.OnMouseMove(MapX, MapY, button);
        }

        public bool CanDrawInsertingObject()
        {
            if (m_oGME == null)
                return true;
            return m_oGME.CanDraw();
        }

        public void ResetInsertion()
        {
            if (m_oGME != null)
                m_oGME.ResetInsertion();
        }

        /// <summary>
        /// Told by the insertion engine when the last point has been placed.
        /// </summary>
        public virtual void OnEndInsertion()
        {
        }
        #endregion

        #region Dragging
        public virtual void StartDrag(DrawTrasformation DT, int MapX, int MapY, bool bForceMove)
        {
            if (m_oDME != null)
                m_oDME.StartDrag(DT, MapX, MapY, bForceMove);
        }

        /// <summary>
        /// Returns true when the object changed and the view needs a redraw.
        /// </summary>
        public bool Drag(Canvas currentCanvas, int MapX, int MapY)
        {
            if (m_oDME == null)
                return false;
            return m_oDME.Drag(currentCanvas, MapX, MapY);
        }

        public virtual void StopDrag()
        {
            if (m_oDME != null)
                m_oDME.StopDrag();
        }

        public virtual bool HasSnapCapability()
        {
            return false;
        }

        public virtual Point GetSnapCoord(Point p)
        {
            return p;
        }
        #endregion

        #region Embedded and master objects
        public DrawingObject GetEmbeddedObject()
        {
            return m_oEmbeddedObject;
        }

        public void AddEmbeddedObject(DrawingObject o)
        {
            m_oEmbeddedObject = o;
            if (o != null)
                o.ParentObject = this;
        }

        public void RemoveEmbeddedObject()
        {
            if (m_oEmbeddedObject == null)
                return;
            m_oEmbeddedObject.ParentObject = null;
            m_oEmbeddedObject = null;
        }

        /// <summary>
        /// The object a cluster repeats; null for every other object.
        /// </summary>
        public virtual DrawingObject GetMasterObject()
        {
            return null;
        }
        #endregion

        #region Copy, clone and undo
        /// <summary>
        /// Copies the look, not the place: here the terrain object settings.
        /// </summary>
        public virtual void CopyDrawingProperties(DrawingObject src)
        {
            m_iTerrainObjectHeight = src.m_iTerrainObjectHeight;
            m_iTerrainObjectSize = src.m_iTerrainObjectSize;
            m_iTerrainObjectFuzzyness = src.m_iTerrainObjectFuzzyness;
            m_bTerrainObjectRelative = src.m_bTerrainObjectRelative;
        }

        /// <summary>
        /// Copies position, size and angle (points and children in the subclasses).
        /// </summary>
        public virtual void CopyCoords(DrawingObject src)
        {
            m_iMapX = src.m_iMapX;
            m_iMapY = src.m_iMapY;
            m_iWidth = src.m_iWidth;
            m_iHeight = src.m_iHeight;
            m_iRotAngle = src.m_iRotAngle;
        }

        /// <summary>
        /// A new object of the same class with the same state and a new ObjectGuid. It is not
        /// selected and belongs to no layer; its insertion engine is a copy of this one's.
        /// </summary>
        public virtual DrawingObject Clone()
        {
            DrawingObject o = (DrawingObject)Activator.CreateInstance(GetType(), true);
            o.Unclone(this);
            if (m_oGME != null)
                o.m_oGME = m_oGME.Clone(o);
            return o;
        }

        /// <summary>
        /// Puts the state of src (a snapshot taken with Clone) back into this object, keeping its
        /// identity: guid, layer, parent and selection stay. Undo rests on this.
        /// </summary>
        public virtual void Unclone(DrawingObject src)
        {
            m_sName = src.m_sName;
            m_bInvisible = src.m_bInvisible;
            m_bExpanded = src.m_bExpanded;
            CopyDrawingProperties(src);
            CopyCoords(src);

            DrawingObject srcEmbedded = src.m_oEmbeddedObject;
            if (srcEmbedded == null)
                RemoveEmbeddedObject();
            else if (m_oEmbeddedObject != null && m_oEmbeddedObject.GetType() == srcEmbedded.GetType())
                m_oEmbeddedObject.Unclone(srcEmbedded);
            else
                AddEmbeddedObject(srcEmbedded.Clone());
        }
        #endregion

        #region Conversions
        // null means "cannot be converted"; the subclasses that can override these.

        public virtual DrawingObject ConvertToBranchObject()
        {
            return null;
        }

        public virtual DrawingObject ConvertToFillableObject()
        {
            return null;
        }

        public virtual DrawingObject ConvertToPolyghonObject()
        {
            return null;
        }

        public virtual DrawingObject ConvertToRectangleObject()
        {
            return null;
        }

        public virtual DrawingObject ConvertToUnFillableObject()
        {
            return null;
        }

        /// <summary>
        /// A free-hand bitmap holding a copy of the final render, on the same centre and angle;
        /// null when the object has no render.
        /// </summary>
        public virtual DrawingObject ConvertToFreeBitmap()
        {
            Bitmap b = GetFinalRenderBitmap();
            if (b == null)
                return null;
            D_FreeBitmap o = new D_FreeBitmap(new Bitmap(b));
            PlaceConvertedBitmap(o, b.Size);
            return o;
        }

        /// <summary>
        /// A render bitmap whose stroke mask is the shape of the final render, filled with this
        /// object's drawing properties, on the same centre and angle; null without a render.
        /// </summary>
        public virtual DrawingObject ConvertToRenderBitmap()
        {
            Bitmap b = GetFinalRenderBitmap();
            if (b == null)
                return null;
            D_RenderBitmap o = new D_RenderBitmap(F_GenericFilter.Convert_BW(b, false));
            o.CopyDrawingProperties(this);
            PlaceConvertedBitmap(o, b.Size);
            return o;
        }

        private void PlaceConvertedBitmap(DrawingObject o, Size s)
        {
            Point c = GetCenter();
            o.SetXY1(c.X - s.Width / 2, c.Y - s.Height / 2);
            o.Angle = m_iRotAngle;
            o.SetName(GetName());
        }
        #endregion

        #region Strokes and merging
        // Only bitmap objects can be painted on or merged into; the defaults refuse.

        public virtual void StartStroke()
        {
        }

        public virtual bool Stroke(int MapX, int MapY, D_Brush b, bool SourceCopy = false)
        {
            return false;
        }

        public virtual bool Erase(int MapX, int MapY, D_Brush b)
        {
            return false;
        }

        public virtual void EndStroke()
        {
        }

        public virtual bool MergeObject(DrawingObject dro)
        {
            return false;
        }

        public virtual bool CarveObject(DrawingObject dro)
        {
            return false;
        }
        #endregion

        #region Terrain
        public virtual void DrawOnTerrain(DrawTrasformation DT, Graphics graphicsObj)
        {
        }

        /// <summary>
        /// Distance in map units from a terrain point to the object: here to its position
        /// rectangle (0 inside); lines and polygons measure to their segments.
        /// </summary>
        public virtual double GetDistanceFromVoronoiPoint(VoronoiPoint vp)
        {
            Rectangle r = GetPositiveRectangle();
            Point p = vp.GetXY1();
            int dx = Math.Max(Math.Max(r.Left - p.X, 0), p.X - r.Right);
            int dy = Math.Max(Math.Max(r.Top - p.Y, 0), p.Y - r.Bottom);
            return Math.Sqrt((double)dx * dx + (double)dy * dy);
        }

        /// <summary>
        /// The effect of this terrain object on a ground point, as { height, weight in percent }
        /// for HeightMerger. The weight falls linearly from 100 on the object to 0 at
        /// TerrainObjectSize; the height is TerrainObjectHeight (added to the point's original
        /// height when relative) varied at random by up to TerrainObjectFuzzyness percent.
        /// Hidden objects and points out of reach give { 0, 0 }.
        /// </summary>
        public virtual int[] ApplyOnVoronoi(VoronoiPoint vp, MyRandom rnd)
        {
            if (m_bInvisible || m_iTerrainObjectSize <= 0)
                return new int[] { 0, 0 };
            double d = GetDistanceFromVoronoiPoint(vp);
            if (d >= m_iTerrainObjectSize)
                return new int[] { 0, 0 };

            int weight = (int)(100 * (1.0 - d / m_iTerrainObjectSize));
            int height = m_iTerrainObjectHeight;
            if (m_bTerrainObjectRelative)
                height += vp.OriginalHeight;
            if (m_iTerrainObjectFuzzyness > 0)
                height += (int)(height * (rnd.NextDouble() * 2 - 1) * m_iTerrainObjectFuzzyness / 100.0);
            return new int[] { height, weight };
        }
        #endregion

        #region XML load and save
        /// <summary>
        /// Writes one DrawingObject element: Class, the common fields, an optional
        /// EmbeddedObject, then the subclass tail from SaveXML_body.
        /// </summary>
        public void SaveXML(Sequencer seq, string Filename, XmlWriter writer)
        {
            writer.WriteStartElement("DrawingObject");
            writer.WriteElementString("Class", GetType().ToString());
            writer.WriteElementString("Name", m_sName);
            writer.WriteElementString("Guid", m_gObjectGuid.ToString());
            writer.WriteElementString("X", m_iMapX.ToString());
            writer.WriteElementString("Y", m_iMapY.ToString());
            writer.WriteElementString("Width", m_iWidth.ToString());
            writer.WriteElementString("Height", m_iHeight.ToString());
            writer.WriteElementString("Angle", m_iRotAngle.ToString());
            writer.WriteElementString("Invisible", m_bInvisible.ToString());
            writer.WriteElementString("Expanded", m_bExpanded.ToString());
            writer.WriteElementString("TerrainObjectHeight", m_iTerrainObjectHeight.ToString());
            writer.WriteElementString("TerrainObjectSize", m_iTerrainObjectSize.ToString());
            writer.WriteElementString("TerrainObjectFuzzyness", m_iTerrainObjectFuzzyness.ToString());
            writer.WriteElementString("TerrainObjectRelative", m_bTerrainObjectRelative.ToString());
            if (m_oEmbeddedObject != null)
            {
                writer.WriteStartElement("EmbeddedObject");
                m_oEmbeddedObject.SaveXML(seq, Filename, writer);
                writer.WriteEndElement();
            }
            SaveXML_body(seq, Filename, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Subclass tail of the element; overrides call the base first and write their own
        /// elements after it, in the order ReadXML_Body reads them.
        /// </summary>
        public virtual void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
        {
        }

        public virtual void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
        {
        }

        /// <summary>
        /// Reads the DrawingObject element the reader sits on and leaves the reader after it.
        /// Returns null, reading nothing, when the next content is not such a start tag (e.g. a
        /// cluster without a master, or a campaign map without a fog). The class
        /// is created by name with its parameterless constructor; a name that is not a drawing
        /// object class is rejected.
        /// </summary>
        public static DrawingObject ReadXML(Sequencer seq, string Filename, XmlReader reader)
        {
            if (!reader.IsStartElement("DrawingObject"))
                return null;

            reader.ReadStartElement("DrawingObject");
            string sClassName = reader.ReadElementContentAsString("Class", "");
            Type objType = typeof(DrawingObject).Assembly.GetType(sClassName, true);
            if (!typeof(DrawingObject).IsAssignableFrom(objType) || objType.IsAbstract)
            {
                throw new XmlException("Unsupported drawing object class: " + sClassName);
            }
            DrawingObject o = (DrawingObject)Activator.CreateInstance(objType, true);

            o.m_sName = reader.ReadElementContentAsString("Name", "");
            o.m_gObjectGuid = Guid.Parse(reader.ReadElementContentAsString("Guid", ""));
            o.m_iMapX = reader.ReadElementContentAsInt("X", "");
            o.m_iMapY = reader.ReadElementContentAsInt("Y", "");
            o.m_iWidth = reader.ReadElementContentAsInt("Width", "");
            o.m_iHeight = reader.ReadElementContentAsInt("Height", "");
            o.m_iRotAngle = reader.ReadElementContentAsInt("Angle", "");
            o.m_bInvisible = bool.Parse(reader.ReadElementContentAsString("Invisible", ""));
            o.m_bExpanded = bool.Parse(reader.ReadElementContentAsString("Expanded", ""));
            o.m_iTerrainObjectHeight = reader.ReadElementContentAsInt("TerrainObjectHeight", "");
            o.m_iTerrainObjectSize = reader.ReadElementContentAsInt("TerrainObjectSize", "");
            o.m_iTerrainObjectFuzzyness = reader.ReadElementContentAsInt("TerrainObjectFuzzyness", "");
            o.m_bTerrainObjectRelative = bool.Parse(reader.ReadElementContentAsString("TerrainObjectRelative", ""));
            if (reader.Name == "EmbeddedObject")
            {
                reader.ReadStartElement("EmbeddedObject");
                o.AddEmbeddedObject(ReadXML(seq, Filename, reader));
                reader.ReadEndElement();
            }

            o.ReadXML_Body(seq, Filename, reader);
            reader.ReadEndElement();
            return o;
        }

        /// <summary>
        /// Saves this object alone to a .mob file; its images go, numbered by a fresh Sequencer,
        /// into the folder named after the file, beside it (created here, as Map.SaveXML does).
        /// </summary>
        public void ObjectSaveXML(string Filename)
        {
            string BaseDirName = Path.GetDirectoryName(Filename);
            string SubDirName = Path.GetFileNameWithoutExtension(Filename);
            Directory.CreateDirectory(BaseDirName + "\\" + SubDirName);

            Sequencer seq = new Sequencer();
            using (XmlWriter writer = XmlWriter.Create(Filename))
            {
                SaveXML(seq, Filename, writer);
            }
        }

        /// <summary>
        /// Loads an object saved by ObjectSaveXML; null when the file cannot be read.
        /// </summary>
        public static DrawingObject ObjectLoadXMl(string Filename)
        {
            try
            {
                Sequencer seq = new Sequencer();
                using (XmlReader reader = XmlReader.Create(Filename))
                {
                    reader.MoveToContent();
                    return ReadXML(seq, Filename, reader);
                }
            }
            catch (Exception e)
            {
                // the reason goes to the main window's status line (there is none in a test)
                if (Program.MF != null)
                    Program.Log(e.Message);
                return null;
            }
        }
        #endregion

        #region String helpers
        public static T EnumFromString<T>(string s)
        {
            return (T)Enum.Parse(typeof(T), s);
        }

        /// <summary>
        /// "family;size;style;unit", with the size in invariant culture, e.g.
        /// "Arial;16;Bold, Italic;Point".
        /// </summary>
        public static string FontToString(Font f)
        {
            return f.FontFamily.Name + ";" + f.Size.ToString(CultureInfo.InvariantCulture) + ";" + f.Style.ToString() + ";" + f.Unit.ToString();
        }

        public static Font FontFromString(string s)
        {
            string[] parts = s.Split(';');
            return new Font(parts[0],
                float.Parse(parts[1], CultureInfo.InvariantCulture),
                EnumFromString<FontStyle>(parts[2]),
                EnumFromString<GraphicsUnit>(parts[3]));
        }
        #endregion
    }
}
