//Fantsy maps
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Net.Sockets;

using System.Drawing.Imaging;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Base for mouse insertion of a drawing object. The default finishes after one point and tells
    /// the object that insertion has ended.
    /// </summary>
    public class INS_Generic
    {  
        // riferimento ad oggetto .. 
        protected DrawingObject m_DO;

        //puoi tracciarmi con il mouse??? 
        protected bool m_bCanDraw;


        //sistema il grid ..
        public Point GetSnapCoord(Point originalCoord)
        {
            if (Program.MF == null) return originalCoord;
            MapClasses.Canvas c = Program.MF.GetCurrentCanvas();
            if (c == null) return originalCoord;

            return c.SnaptoGrid(originalCoord);
        }

        public INS_Generic(DrawingObject o = null)
        {
            m_DO = o;
            m_bCanDraw = false;
            m_nNumPoints = 0;
        }

        protected Int32 m_nNumPoints; // numero di punti inseriti con il mouse 

        // gestione inserimento custon... default BOX
        public virtual bool OnAddPoint(Int32 map_x, Int32 map_y, bool ForceFinish)
        {
            m_nNumPoints++; // default ... edita un punto.. poi esce lasciando intatto .. il codice del mouse sulle forme semplici 

            //TELL PARENT 
            if (m_DO != null)
                m_DO.OnEndInsertion();
            
            return true; // non ci sono piu punti da inserire ... 
        }

        //forma inserita e pronta per essere resa visibile nell'ottica del mouse move ...
        public virtual void ResetInsertion()     {         m_nNumPoints = 0;               m_bCanDraw = false;     }

        //down mouse move deferito alla classe grafica inserita O meno

        public virtual void OnMouseMove(Int32 map_x, Int32 map_y, MouseButtons mb) { return; }

        //return the final decision
        protected bool finished = true;
        public bool InsertionFinished()
        {
            return finished;
        }

        public virtual bool CanDraw()
        {
            return m_bCanDraw;
        }

        public void SetObjReference(DrawingObject o)
        {
            m_DO = o;  // siamo in .. auto insert .. in questo modo ... si autoriferisce .. 
        }
        /// <summary>
        /// Creates a fresh instance of the same concrete type via its parameterless constructor, so
        /// every subclass needs one. Only the object reference and m_bCanDraw carry over.
        /// </summary>
        public INS_Generic Clone(DrawingObject reference)
        {
            //istanzandolo .. si autoistanza ... on the top  ... 

            var generic = Activator.CreateInstance(null, GetType().FullName);
            INS_Generic newInstance = (INS_Generic)generic.Unwrap();

            newInstance.SetObjReference(reference);
            newInstance.m_bCanDraw = this.m_bCanDraw;
            return newInstance;
        }
    }


    // inserisce l'oggetto direttamente nel punto cliccato ....     
    class INS_Direct : INS_Generic
    {
        public INS_Direct(DrawingObject o) : base(o) { }

        public INS_Direct() : base(null) { }
        /// <summary>
        /// Centres the object on the click, then snaps its top left corner to the grid.
        /// </summary>
        public override bool OnAddPoint(Int32 map_x, Int32 map_y, bool ForceFinish)
        {
            // aggiorno il rettangolo contenitore... 
            Int32 map_x2 = map_x - m_DO.Width / 2;
            Int32 map_y2 = map_y - m_DO.Height / 2;
            Point snapped_point = GetSnapCoord(new Point(map_x2, map_y2));

            m_DO.SetXY1(snapped_point);


            m_bCanDraw = true;
            finished = true;

            //TELL PARENT 
            if (m_DO != null)
                m_DO.OnEndInsertion();


            return true; //insertioon finished
        }
    }


    // dipinge 
    class INS_Paint : INS_Generic
    {
        public INS_Paint(DrawingObject o) : base(o) { }

        public INS_Paint() : base(null) { }
        public override bool OnAddPoint(Int32 map_x, Int32 map_y, bool ForceFinish)
        {
            return true; //insertioon finished
        }
    }
}
