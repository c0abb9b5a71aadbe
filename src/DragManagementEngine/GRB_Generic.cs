using System;
using System.Drawing;

namespace FantasyMaps.DragManagementEngine
{
    /// <summary>
    /// GRB Grabber Base
    /// </summary>
    public class GRB_Generic
    {
        protected DrawingObject m_DO;
        protected int m_iLastDragX;
        protected int m_iLastDragY;
        //---- l'offset dei punti
        protected int m_iFirstX1Offset;
        protected int m_iFirstY1Offset;
        
        /// <summary>
        /// Each side and each corner has a value of its own, so comparisons by value
        /// tell these members apart.
        /// </summary>
        protected enum GrabMode
        {
            LEFT,TOP,RIGHT,BOTTOM,UL_CORNER,UR_CORNER,LR_CORNER,LL_CORNER,ROTATE,PX,MOVE,P1,P2,P3
        }
        protected GrabMode m_bGrabMode;

        public virtual bool RotationSupported
        {
            get { return false; }
        }
        public virtual bool isMoving
        {
            get { return m_bGrabMode == GrabMode.MOVE; }
        }

        public GRB_Generic(DrawingObject o)
        {
            m_DO = o;
        }

        public virtual void DrawSelection(DrawTrasformation DT,Graphics graphicsObj)
        { }
        
        
        /// <summary>
        /// Start Dragging 
        /// </summary>
        /// <param name="DT">Drawing Trasformation</param>
        /// <param name="MapX">X Map to start Drag</param>
        /// <param name="MapY">Y Map to start Drag</param>
        public virtual void StartDrag(DrawTrasformation DT,int MapX, int MapY,bool bForceMove)
        {
            m_iLastDragX = MapX;
            m_iLastDragY = MapY;

            if (m_DO != null)
            {
                m_iFirstX1Offset = MapX - m_DO.GetX1();
                m_iFirstY1Offset = MapY - m_DO.GetY1();
            }
            else
            {
                m_iFirstX1Offset = 0;
                m_iFirstY1Offset = 0;
            }
        }

        /// <summary>
        /// Get the Dragger Point Index
        /// </summary>
        /// <returns>The point index</returns>
        public virtual int GetDraggedPoint()
        {
            return 0; // by default Get the first point of all polygon;
        }

        /// <summary>
        /// Drag....
        /// </summary>
        /// <param name="currentCanvas">The current Canvas</param>
        /// <param name="MapX">Map X to drag</param>
        /// <param name="MapY">Map Y to drag</param>
        /// <returns>A True value if needs refresh the screen</returns>
        public virtual bool Drag(FantasyMaps.MapClasses.Canvas currentCanvas, int MapX, int MapY)
        {
            m_iLastDragX = MapX;
            m_iLastDragY = MapY;
            return false;
        }

        /// <summary>
        /// Paint the current drag
        /// </summary>
        /// <param name="DT">Drawing Transformation</param>
        /// <param name="g">the graphics device</param>
        public virtual void DrawDrag(DrawTrasformation DT, Graphics g)
        { }
              
        /// <summary>
        /// Stop Drag
        /// </summary>
        public virtual void StopDrag()
        { }

        /// <summary>
        /// Do the hit test on the selection
        /// </summary>
        /// <param name="DT">Drawing trasformation</param>
        /// <param name="MapX">Map X to hit test</param>
        /// <param name="MapY">Map Y to hit test</param>
        /// <returns>True of point has hitted the objects</returns>
        public virtual bool HitTest(DrawTrasformation DT,int MapX, int MapY)
        {
           return false;                     
        }

        /// <summary>
        /// Test the hit of argument with the selection rectangle handles
        /// </summary>
        /// <param name="DT">Drawing Trasformation</param>
        /// <param name="MapX">The map Point X</param>
        /// <param name="MapY">The Map Point Y</param>
        /// <returns>The index of points</returns>
        public virtual int HitTestPoint(DrawTrasformation DT, int MapX, int MapY)
        {
            return -1;
        }

        /// <summary>
        /// Do the hit test on the selection
        /// </summary>
        /// <param name="DT">Drawing trasformation</param>
        /// <param name="mapRectangle">The region to hit test</param>
        /// <returns>True of region has hitted the object</returns>
        public virtual bool HitTest(DrawTrasformation DT, Rectangle mapRectangle)
        {
            return false;
        }

        public virtual bool Select(DrawTrasformation DT, int MapX, int MapY)
        {
            return false;
        }

        public virtual bool Select(DrawTrasformation DT, Rectangle mapRectangle)
        {
            return false;
        }

        #region Helper Functions
        /// <summary>
        /// The helpers ignore a null object and change a single coordinate while keeping the other
        /// one.
        /// </summary>
        protected void SetX1(int X1)
        {
            if (m_DO != null)
                m_DO.SetXY1(X1, m_DO.GetY1());
        }

        protected void SetY1(int Y1)
        {
            if (m_DO != null)
                m_DO.SetXY1(m_DO.GetX1(), Y1);
        }

        protected void SetWidth(int width)
        {
            if (m_DO != null)
                m_DO.Width = width;
        }

        protected void SetHeight(int height)
        {
            if (m_DO != null)
                m_DO.Height = height;
        }
        #endregion

        #region Selection Point

        /// <summary>
        /// Get the index of the selected point
        /// </summary>
        /// <returns>Selected point</returns>
        public virtual int GetSelectedPoint()
        {
            return -1;
        }
        
        /// <summary>
        /// Unselect the single selected point
        /// </summary>
        public virtual void UnselectSinglePoint()
        { }

        /// <summary>
        /// This is the trigger called by the outside media(TAB key) to switch the point
        /// to next one(circula)
        /// </summary>
        public virtual void SelectNextPoint()
        { }

        /// <summary>
        /// This is the trigger called by the outside media(TAB key) to switch the point
        /// to prev one(circular)
        /// </summary>
        public virtual void SelectPrevPoint()
        { }
        #endregion


    } //--- GRB_Generic
}
