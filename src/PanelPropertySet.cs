/*
 * Implements the base panel for the property editors of the selected map object or layer. It
 * stores the current and previous object and layer references, and fills its controls through
 * UpdateDataFromObject whenever the selection is set. Controls are built by the virtual
 * CreateControls, called from this constructor. Edits are pushed to the canvas by
 * UpdateDataToObject. A redraw goes to a registered callback if one was set, otherwise to the main
 * form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
//
using FantasyMaps.MapClasses;
using FantasyMaps.GameSession;

namespace FantasyMaps
{
    public class PanelPropertySet: Panel
    {
        protected DrawingObject m_pObjReference;
        /// <summary>
        /// The previous references are kept so that a subclass can compare the old selection with
        /// the new one inside UpdateDataFromObject.
        /// </summary>
        protected DrawingObject m_pOldObjReference;
        protected FantasyMaps.MapClasses.Layer m_pLayerReference;
        protected FantasyMaps.MapClasses.Layer m_pOldLayerReference;

        public PropertyPanel_Id PropertyPanelId;

        protected Font PropertyLabelFont = new Font("Arial", 8);

        protected int m_iWidth = 100;
        protected bool m_bVisible = true;
        protected Action m_aOnChangeCallBack = null;

        /// <summary>
        /// Flag that subclasses raise while filling controls from the object.
        /// </summary>
        protected bool m_bLoading = false;
        #region general
        public PanelPropertySet() : base()
        {
            m_aOnChangeCallBack = null;
            m_bVisible = true;
            m_pObjReference = null;
            m_pOldObjReference = null;
            m_pLayerReference = null;
            m_pOldLayerReference = null;

            // This virtual call runs a subclass override before that subclass's own constructor
            // body and field setup.
            CreateControls();
        }

        /// <summary>
        /// Reads the main form's current canvas, so Program.MF must already be set.
        /// </summary>
        protected FantasyMaps.MapClasses.Canvas GetCanvasReference()
        {
            return Program.MF.GetCurrentCanvas();
        }

        protected override void InitLayout() {
            base.InitLayout();
            // Applied at layout time rather than in the constructor, so a width chosen in a
            // subclass constructor is the one used.
            this.Height = MainForm.PropertiesPanelHeight - 20;
            this.Width = m_iWidth;
        }
        public void SetVisible(bool bVisible) {
            m_bVisible = bVisible;
        }
        /// <summary>
        /// Without a selected object the panel is hidden. Otherwise both this panel's own flag and
        /// the object's setting for this PropertyPanelId must be true.
        /// </summary>
        public virtual bool GetVisible() {
            if (m_pObjReference == null) {
                return false;
            }
            return m_bVisible && m_pObjReference.GetPropertyPanelVisible(this.PropertyPanelId);
        }

        public void SetChangeCallBack(Action callback) {
            m_aOnChangeCallBack = callback;
        }
        protected virtual void CreateControls()
        {
        }
        public virtual bool InsertingMode() {
            return false;
        }
        public virtual DrawingObject CreateNewObject() {
            return null;
        }

        protected DrawingObject GetDrawingObject() {
            return m_pObjReference;
        }
        protected FantasyMaps.MapClasses.Layer GetLayer() {
            return m_pLayerReference;
        }

        /// <summary>
        /// Object and layer are handled independently. When both are selected, the object gets the
        /// start/end modify pair and the layer gets an undo action and marks the canvas changed.
        /// </summary>
        protected virtual void UpdateDataToObject() {
            Canvas c = GetCanvasReference();
            if (c != null) {
                DrawingObject o = this.GetDrawingObject();
                if (o != null) {
                    c.StartModifyObject(o);
                    c.EndModifyObject(o);
                }
                FantasyMaps.MapClasses.Layer l = this.GetLayer();
                if (l != null) {
                    c.Changed = true;
                    c.CreateUndoActionForLayerChange(l);
                }
            }
        }
        public virtual void UpdateDataFromObject() {

        }
        protected void UpdateTreeLayerPanel() {
            if (Program.MF == null) {
                return;
            }
            Program.MF.UpdateTreeLayerPanel();
        }
        /// <summary>
        /// A registered callback replaces the main form redraw completely; the two are never both
        /// called.
        /// </summary>
        protected void RedrawMap() {
            if (this.m_aOnChangeCallBack != null) {
                this.m_aOnChangeCallBack.Invoke();
                return;
            }

            if (Program.MF == null) {
                return;
            }
            Program.MF.RedrawMap();
        }
        #endregion
        #region set-get reference objects
        public delegate void SetSelectedLayerAndObjectDelegate(Layer l, DrawingObject o);

        /// <summary>
        /// Marshals onto the UI thread, shifts the current references into the "old" fields, stores
        /// the new ones, and then refreshes the controls. A null object or layer is stored as
        /// given.
        /// </summary>
        public void SetSelectedLayerAndObject(Layer l, DrawingObject o) {
            if (this.InvokeRequired) {
                this.Invoke(new SetSelectedLayerAndObjectDelegate(this.SetSelectedLayerAndObject), new object[] { l, o });
                return;
            }

            this.m_pOldObjReference = this.m_pObjReference;
            this.m_pObjReference = o;

            this.m_pOldLayerReference = this.m_pLayerReference;
            this.m_pLayerReference = l;

            this.UpdateDataFromObject();
        }
        #endregion



    }
}
