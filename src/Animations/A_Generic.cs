/*
 * Base class for step-counted map animations. It holds a center point, an owner name and a step
 * limit, and counts one step per Draw call until Ended. Subclasses set m_nSteps and call this Draw
 * before their own drawing. The center point is written to and read from XML attributes.
 */
using System.Drawing;
using System.Xml;

namespace FantasyMaps.Animations
{
    public class A_Generic
    {
        protected int m_nSteps;
        protected int m_nCurrentStep;
        protected Point m_pCenterPoint;

        protected string m_sPlayerName = "";

        public A_Generic()
        {
            m_pCenterPoint = new Point(0,0);
        }
        public A_Generic(Point cp)
        {
            m_pCenterPoint = cp;
        }
        /// <summary>
        /// The center point keeps the struct default here, which is 0,0.
        /// </summary>
        public A_Generic(string sPlayerName)
        {
            m_sPlayerName = sPlayerName;
        }

        public bool Ended
        {
            // If a subclass leaves m_nSteps at zero, Ended is true before the first Draw.
            get { return m_nCurrentStep >= m_nSteps; }
        }

        public string Owner
        {
            get { return m_sPlayerName; }
        }

        public virtual void Draw(DrawTrasformation DT, Graphics g)
        {
            m_nCurrentStep++;
        }

        public virtual XmlElement Get_XML_Element(XmlDocument doc)
        {
            XmlElement Elem = doc.CreateElement("Animation");
            Elem.SetAttribute("Name", "Generic");
            Elem.SetAttribute("X", m_pCenterPoint.X.ToString());
            Elem.SetAttribute("Y", m_pCenterPoint.Y.ToString());
            return Elem;

        }
        public virtual void From_XML_Element(XmlElement el)
        {
            string sType = el.GetAttribute("Name");
            // int.Parse throws when X or Y is absent or is not a whole number.
            int X = int.Parse(el.GetAttribute("X"));
            int Y = int.Parse(el.GetAttribute("Y"));
            m_pCenterPoint = new Point(X,Y);

        }
    }
}
