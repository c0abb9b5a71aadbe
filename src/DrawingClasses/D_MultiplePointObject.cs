using System;
using System.Drawing;


namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Base for shapes made of many points; every point-editing method here returns false unless a
    /// subclass overrides it, so callers must treat false as "nothing changed".
    /// </summary>
    public class D_MultiplePointObject : D_Generic
	{

        public virtual Boolean DeletePoint(int pos)
        {
            return false;
        }
        public virtual Boolean AddPoint(Point Mappoint)
        {
            return false;
        }
        public virtual Boolean AttachPoint(Point Mappoint)
        {
            return false;
        }
        public virtual Boolean UpdateLastInsertedPoint(Point Mappoint)
        {
            return false;
        }
        public virtual Boolean DeleteLastPoint()
        {
            return false;
        }
        /// <summary>
        /// Indica se il punto in costruzione puo essere inserito. Per esempio se il
        /// punto Ptr, durante la costruzione, e' in posizione equivalente al punto Pt-1
        /// ossia se PtrX = Pt-1X and PtrY = Pt-1Y. In questo caso l'insert non verrebbe neanche
        /// accettato.
        /// </summary>
        public virtual Boolean CanInsertLastPoint()
        {
            return false;
        }

        public D_MultiplePointObject() : base() { }
        public D_MultiplePointObject(int X, int Y) : base(X, Y) { }

        /// <summary>
        /// Does nothing when no grab engine exists or no point is selected (-1); otherwise it moves
        /// the selected point through SetXY_N.
        /// </summary>
        public virtual void SetSelectedPoint(Point p)
        {
            if (m_oDME == null) return;
            int posSelezionata = m_oDME.GetSelectedPoint();
            if (posSelezionata == -1) return;
            SetXY_N(posSelezionata, p);
        }
        public virtual Boolean IsSelectedPoint()
        {
            // Unlike the other members this does not check m_oDME for null, so it needs a grab
            // engine to be present.
            return m_oDME.GetSelectedPoint() != -1;
        }
        public virtual void UnselectSinglePoint()
        {
            if (m_oDME != null) m_oDME.UnselectSinglePoint();
        }
        public virtual int GetSelectedPointPos()
        {
            if (m_oDME == null) return -1;
            return m_oDME.GetSelectedPoint();
        }
        public virtual void SelectNextPoint()
        {
            if (m_oDME != null) m_oDME.SelectNextPoint();
        }
        public virtual void SelectPrevPoint()
        {
            if (m_oDME != null) m_oDME.SelectPrevPoint();
        }
        /// <summary>
        /// Ritorna il punto selezionato.
        /// Se non esiste punto selezionato torna (0,0)
        /// </summary>
        /// <returns>System.Drawing.Point</returns>
        public virtual System.Drawing.Point GetSelectedPoint()
        {
            // (0,0) is returned both when no point is selected and when point (0,0) is selected,
            // so callers cannot tell the two cases apart from this value alone.
            if (m_oDME == null) return new System.Drawing.Point(0, 0); //posizione GAP
            int posSelezionata = m_oDME.GetSelectedPoint();
            if (posSelezionata == -1) return new System.Drawing.Point(0, 0);//posizione GAP
            return GetXY_N(posSelezionata);
        }

        /// <summary>
        /// Cancella il punto che si trova sotto Mappoint.
        /// </summary>
		public virtual Boolean DeletePoint(DrawTrasformation DT, Point Mappoint)
		{
			// HitTestPoint may return -1 when nothing is hit; DeletePoint(int) overrides are
			// expected to reject negative positions.
			if (m_oDME == null) return false;
			int pos = m_oDME.HitTestPoint(DT, Mappoint.X, Mappoint.Y);
            return DeletePoint(pos);
		}
	}
}
