/*
 * Stores a branching polyline as a tree of points, where each node holds one coordinate and an
 * ordered list of child nodes, and the methods ending in _R walk the tree depth-first. Points are
 * numbered in preorder: the node itself is 0, then each child subtree follows in list order, and
 * Length_R, GetPointN_R and Remove_R all rely on this numbering. The "last point" operations
 * follow only the first child at each level. The drawing methods turn each parent-to-child edge
 * into a segment shifted by an offset, and the XML methods write and read the same nesting of
 * BranchPoint elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

namespace FantasyMaps.DrawingClasses
{
    /// <summary>
    /// Each parent-to-child link is one segment of the drawn shape, and a node with several
    /// children is a fork.
    /// </summary>
    public class BranchPoint
    {
        /// <summary>
        /// A public mutable struct field, so Move_R and ReadXML_R change its X and Y in place.
        /// </summary>
        public Point p;
        /// <summary>
        /// Order matters: index 0 is the chain that AddPoint_R, GetLastPoint_R and the preorder
        /// numbering visit first.
        /// </summary>
        public List<BranchPoint> m_lChilds = new List<BranchPoint>();

        //Konstruktor, bildet aus den Koordinaten einen neuen konturpunkt
        public BranchPoint(Point p)
        {
            this.p = p;
        }

        public bool HasChilds()
        {
            if (m_lChilds.Count > 0) { return true; }
            else { return false; }
        }

        public bool HasSingleChild()
        {
            if (m_lChilds.Count == 1) { return true; }
            else { return false; }
        }

        public BranchPoint FirstChild()
        {
            if (m_lChilds.Count > 0) { return m_lChilds[0]; }
            else { return null; }
        }

        public void RemoveChildrens()
        {
            m_lChilds.Clear();
        }

        /// <summary>
        /// Deep copy: every node in the subtree gets a new BranchPoint, and the Point struct is
        /// copied by value, so moving the clone leaves the source unchanged.
        /// </summary>
        public BranchPoint Clone_R()
        {
            BranchPoint rv = new BranchPoint(this.p);

            foreach (BranchPoint bp in m_lChilds)
            {
                rv.AddPoint(bp.Clone_R());
            }

            return rv;
        }


        /// <summary>
        /// Matches by reference through List.Contains, because BranchPoint does not override
        /// Equals. Returns null when bp is this node itself or is not in the subtree.
        /// </summary>
        public BranchPoint getParentPoint_R(BranchPoint bp)
        {
            BranchPoint bresult = null;
            if (m_lChilds.Contains(bp))
            {
                return this;
            }
            else
            {
                for (int i = 0; i < m_lChilds.Count; i++)
                {
                    bresult = m_lChilds[i].getParentPoint_R(bp);
                    if (bresult != null) { return bresult; }
                }
            }

            return null;
        }

        /// <summary>
        /// Follows only the first child at each level, so for a fork this gives the end of the
        /// first branch, not of the others.
        /// </summary>
        public Point GetLastPoint_R()
        {
            if (m_lChilds.Count == 0) { return this.p; }
            return m_lChilds[0].GetLastPoint_R();
        }

        //adds a point to the end of the childrens
        public void AddPoint(BranchPoint bp)
        {
            m_lChilds.Add(bp);
        }

        //adds a point to the last node of the tree
        public void AddPoint_R(BranchPoint bp)
        {
            if (m_lChilds.Count == 0)
            {
                m_lChilds.Add(bp);
            }
            else
            {
                m_lChilds[0].AddPoint_R(bp);
            }
        }

        /// <summary>
        /// Shifts this node and every descendant by the same delta, so the whole subtree keeps its
        /// shape.
        /// </summary>
        public void Move_R(int deltax, int deltay)
        {
            foreach (BranchPoint bp in m_lChilds)
            {
                bp.Move_R(deltax, deltay);
            }
            this.p.X += deltax;
            this.p.Y += deltay;
        }

        /// <summary>
        /// Counts the nodes in the subtree including this one. For example, a root with a two-point
        /// chain and one leaf child gives 1 + 2 + 1 = 4.
        /// </summary>
        public int Length_R()
        {
            if (m_lChilds.Count == 0) { return 1; }
            int irv = 0;
            foreach (BranchPoint bp in m_lChilds)
            {
                irv += bp.Length_R();
            }

            return irv + 1;
        }

        /// <summary>
        /// Remove the point with the number pos given. numbering starts from 1 
        /// </summary>
        public bool Remove_R(int pos)
        {
            // pos is the preorder index with this node as 0, so valid values run from 1 to
            // Length_R() - 1 and this method can never remove the node it is called on.
            int i = 0;
            do
            {
                // pos 1 always means the current child i. A child with exactly one child is
                // spliced out, and its child takes its place. A leaf or a fork is removed together
                // with its whole subtree.
                if (pos == 1)
                {
                    BranchPoint ebp = m_lChilds[i];
                    if (ebp.HasSingleChild())
                    {
                        m_lChilds[i] = ebp.m_lChilds[0];
                    }
                    else
                    {
                        m_lChilds.RemoveAt(i);
                    }
                    return true;
                }
                else
                {
                    // Skips whole child subtrees. For example, with child 0 of length 2, pos 3
                    // becomes 1 and the next pass removes child 1.
                    if (pos > m_lChilds[i].Length_R())
                    {
                        pos -= m_lChilds[i].Length_R();
                    }
                    else
                    {
                        // Subtracting 1 turns the index into one relative to child i, whose own
                        // index is 0 and whose children start at 1.
                        return m_lChilds[i].Remove_R(pos - 1);
                    }
                }
                i++;
            } while (pos > 0 && i < m_lChilds.Count);
            return false;
        }

        /// <summary>
        /// Uses the same preorder numbering as Remove_R. For a root with child A (which has one
        /// child) and a leaf B, n = 3 drops to 2, passes A's length 2 to become 0, and then returns
        /// B. Out-of-range n gives null.
        /// </summary>
        public BranchPoint GetPointN_R(int n)
        {
            if (n == 0) { return this; }
            n--;

            int i = 0;
            do
            {
                BranchPoint bptemp = null;

                if (i < m_lChilds.Count)
                {
                    bptemp = m_lChilds[i];
                }

                if (bptemp == null)
                {
                    return null;
                }
                else
                {
                    int l = bptemp.Length_R();

                    if (n < l)
                    {
                        return bptemp.GetPointN_R(n);
                    }
                    else
                    {
                        n -= l;
                    }
                }
                i++;
            } while (n >= 0 && i < m_lChilds.Count);

            return null;
        }

        /// <summary>
        /// An all-zero rectangle counts as empty, so the first point only sets its location. A
        /// zero-size rectangle at a non-zero location is spanned to the current point, for example
        /// (10,10,0,0) with point (4,20) becomes (4,10,6,10). After that the bounds only grow.
        /// </summary>
        public Rectangle GetContainingRectangle_R(Rectangle inrect)
        {
            if (inrect.Width == 0 && inrect.Height == 0)
            {
                if (inrect.X == 0 && inrect.Y == 0)
                {
                    inrect.X = p.X;
                    inrect.Y = p.Y;
                }
                else
                {
                    int w = Math.Abs(inrect.X - p.X);
                    int h = Math.Abs(inrect.Y - p.Y);

                    inrect.X = Math.Min(inrect.X, p.X);
                    inrect.Y = Math.Min(inrect.Y, p.Y);

                    inrect.Width = w;
                    inrect.Height = h;
                }
            }
            else
            {
                if (p.X < inrect.X)
                {
                    // Growing to the left moves X down and widens by the same amount, so the right
                    // edge stays where it was.
                    inrect.Width = inrect.Width + (inrect.X - p.X);
                    inrect.X = p.X;
                }

                if (p.X > (inrect.X + inrect.Width))
                {
                    inrect.Width = p.X - inrect.X;
                }


                if (p.Y < inrect.Y)
                {
                    inrect.Height = inrect.Height + (inrect.Y - p.Y);
                    inrect.Y = p.Y;
                }

                if (p.Y > (inrect.Y + inrect.Height))
                {
                    inrect.Height = p.Y - inrect.Y;
                }

            }
            foreach (BranchPoint bp in m_lChilds)
            {
                inrect = bp.GetContainingRectangle_R(inrect);
            }

            return inrect;
        }

        /// <summary>
        /// Same depth-first search as getParentPoint_R: the first node whose direct children
        /// contain bp, compared by reference, or null.
        /// </summary>
        public BranchPoint GetFather_R(BranchPoint bp)
        {
            if (m_lChilds.Contains(bp))
            {
                return this;
            }
            else
            {
                BranchPoint tempp = null;
                foreach (BranchPoint bpt in m_lChilds)
                {
                    tempp = bpt.GetFather_R(bp);
                    if (tempp != null)
                    {
                        return tempp;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Greedy descent: it enters the first child whose branch reports a distance smaller than
        /// this point's distance and never looks at the later children.
        /// </summary>
        public BranchPoint GetNearest_R(Point p)
        {
            float bestdist = DrawTrasformation.P2P_Distance(this.p, p);
            foreach (BranchPoint bp in m_lChilds)
            {
                float tempdist = bp.GetBranchDist_R(p);
                if (tempdist < bestdist)
                {
                    return bp.GetNearest_R(p);
                }
            }
            return this;
        }

        /// <summary>
        /// Returns this point's distance unless some child branch reports a smaller value. The
        /// first such value, in child order, is returned at once.
        /// </summary>
        protected float GetBranchDist_R(Point p)
        {
            float dist = DrawTrasformation.P2P_Distance(this.p, p);
            foreach (BranchPoint bp in m_lChilds)
            {
                float temp_dist = bp.GetBranchDist_R(p);
                if (temp_dist < dist)
                {
                    return temp_dist;
                }
            }
            return dist;
        }

        /// <summary>
        /// For each edge it fills a bar of width fillSize. The end is rounded wherever the child
        /// continues, and the recursive call rounds the start, so joints at shared points overlap
        /// without gaps.
        /// </summary>
        public void DrawInterior_R(Graphics g, Brush FillBrush, int offset_X, int offset_Y, int fillSize, bool roundedStart, bool roundedEnd)
        {
            Point start = new Point(this.p.X - offset_X, this.p.Y - offset_Y);
            foreach (BranchPoint bp in m_lChilds)
            {
                Point end = new Point(bp.p.X - offset_X, bp.p.Y - offset_Y);
                DrawTrasformation.DrawBulkRect(g, start, end, fillSize, FillBrush, roundedStart, roundedEnd || bp.HasChilds());
                if (bp.HasChilds()) { bp.DrawInterior_R(g, FillBrush, offset_X, offset_Y, fillSize, true, roundedEnd); }
            }
        }

        public void DrawExterior_R(Graphics g, Brush BorderBrush, int offset_X, int offset_Y, int fillSize, int borderSize, bool roundedStart, bool roundedEnd)
        {
            Point start = new Point(this.p.X - offset_X, this.p.Y - offset_Y);
            foreach (BranchPoint bp in m_lChilds)
            {
                Point end = new Point(bp.p.X - offset_X, bp.p.Y - offset_Y);
                // The border bar is wider by borderSize on each side, and erasing the inner
                // fillSize bar afterwards leaves only the outline.
                DrawTrasformation.DrawBulkRect(g, start, end, fillSize + 2 * borderSize, BorderBrush, roundedStart, roundedEnd || bp.HasChilds());
                DrawTrasformation.EraseBulkRect(g, start, end, fillSize, roundedStart, roundedEnd || bp.HasChilds());
                if (bp.HasChilds()) { bp.DrawExterior_R(g, BorderBrush, offset_X, offset_Y, fillSize, borderSize, true, roundedEnd); }
            }

        }

        /// <summary>
        /// A single TempLine object is reused for every edge: its endpoints and end styles are
        /// reset before each Draw, so nothing carries over between segments.
        /// </summary>
        public void DrawLine_R(Graphics g, DrawTrasformation DT, D_Line TempLine, int offset_X, int offset_Y,bool roundedStart, bool roundedEnd)
        {
            Point start = new Point(this.p.X - offset_X, this.p.Y - offset_Y);
            foreach (BranchPoint bp in m_lChilds)
            {
                Point end = new Point(bp.p.X - offset_X, bp.p.Y - offset_Y);
                TempLine.SetXY1(start);
                TempLine.SetXY2(end);

                if (roundedStart) { TempLine.LineStartStyle = DrawingObject.LINE_STARTEND_STYLE.Rounded; }
                else { TempLine.LineStartStyle = DrawingObject.LINE_STARTEND_STYLE.Square; }

                if (roundedEnd || bp.HasChilds()) { TempLine.LineEndStyle = DrawingObject.LINE_STARTEND_STYLE.Rounded; }
                else { TempLine.LineEndStyle = DrawingObject.LINE_STARTEND_STYLE.Square; }

                TempLine.Draw(DT, g, false);
                if (bp.HasChilds()) { bp.DrawLine_R(g, DT, TempLine, offset_X, offset_Y, true, roundedEnd); }
            }
        }

        /// <summary>
        /// Appends the points in preorder to the same list it was given and returns that list. The
        /// flat list loses the information about where the tree forks.
        /// </summary>
        public List<Point> ToPointArray_R(List<Point> startingList)
        {
            startingList.Add(p);

            foreach (BranchPoint bp in m_lChilds)
            {
                startingList = bp.ToPointArray_R(startingList);
            }
            return startingList;
        }

        public void SaveXML_R(Sequencer seq, string Filename, XmlWriter writer)
        {

            // Children are written nested inside their parent element, after X and Y, which is the
            // order ReadXML_R expects.
            writer.WriteStartElement("BranchPoint");
            writer.WriteElementString("X", p.X.ToString());
            writer.WriteElementString("Y", p.Y.ToString());


            foreach (var item in m_lChilds)
            {
                item.SaveXML_R(seq, Filename, writer);
            }

            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Expects the element layout from SaveXML_R: X and then Y, followed by zero or more nested
        /// BranchPoint elements. Any point already in p is overwritten, and new children are added
        /// to the existing list.
        /// </summary>
        public void ReadXML_R(Sequencer seq, string Filename, XmlReader reader)
        {
            reader.ReadStartElement("BranchPoint");
            p.X = reader.ReadElementContentAsInt("X", "");
            p.Y = reader.ReadElementContentAsInt("Y", "");

            // The loop ends at the parent's end tag. For a leaf it does not run at all, and
            // ReadEndElement then closes the element.
            while (reader.Name == "BranchPoint" && reader.IsStartElement())
            {
                // The (-1,-1) point is only a placeholder until the recursive read sets X and Y.
                BranchPoint bp = new BranchPoint(new Point(-1, -1));
                bp.ReadXML_R(seq, Filename, reader);
                m_lChilds.Add(bp);
            }

            reader.ReadEndElement();
        }
    }
}
