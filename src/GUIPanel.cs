/*
 * Provides a base panel that tracks the canvas currently shown and lets subclasses react when it
 * changes or when a refresh is requested. SetCanvasReference and UpdatePanel may be called from
 * any thread: each re-runs itself on the control's UI thread before calling the OnChangeCanvas or
 * OnUpdatePanel hooks. GetMap and GetCampaignMap give typed views of the one stored canvas.
 */
using System.Windows.Forms;
using System.Drawing;

namespace FantasyMaps {
	class GUIPanel: Panel {
		public delegate void SetCanvasReferenceDelegate(FantasyMaps.MapClasses.Canvas oCanvasReference);
		public delegate void UpdatePanelDelegate();

		public static Brush backBrush = new SolidBrush(Color.LightGray);
        protected FantasyMaps.MapClasses.Canvas m_oCurrentCanvas;


        /// <summary>
        /// Returns null both when no canvas is set and when the canvas is another Canvas type,
        /// because `is` is false for null.
        /// </summary>
        protected FantasyMaps.MapClasses.Map GetMap()
        {
            if (!(this.m_oCurrentCanvas is FantasyMaps.MapClasses.Map)) {
                return null;
            }
            else
            {
                return (FantasyMaps.MapClasses.Map)this.m_oCurrentCanvas;
            }
        }
        protected FantasyMaps.GameSession.CampaignMap GetCampaignMap()
        {
            if (!(this.m_oCurrentCanvas is FantasyMaps.GameSession.CampaignMap))
            {
                return null;
            }
            else
            {
                return (FantasyMaps.GameSession.CampaignMap)this.m_oCurrentCanvas;
            }
        }
        protected FantasyMaps.MapClasses.Canvas GetCanvas()
        {
            return this.m_oCurrentCanvas;
        }


        public GUIPanel() {
            this.BackColor = Color.Transparent;
        }

        /// <summary>
        /// True only when the main form exists and has a current campaign.
        /// </summary>
        protected bool CampaignMode { get {
            bool bRes = false;
            if (Program.MF != null) {
                bRes = Program.MF.CurrentCampaign != null;
            }
            return bRes;
        } }

		protected bool CanvasLoaded {
			get {
				return m_oCurrentCanvas != null;
			}
		}

		/// <summary>
		/// Invoke is synchronous, so when this returns from a worker thread the reference has
		/// already been stored on the UI thread.
		/// </summary>
		public void SetCanvasReference(FantasyMaps.MapClasses.Canvas oCanvasReference) {
			if (this.InvokeRequired) {
				this.Invoke(new SetCanvasReferenceDelegate(this.SetCanvasReference), new object[] { oCanvasReference });
				return;
			}

			bool bCanvasChanged = false;
			if (m_oCurrentCanvas != oCanvasReference) {
				bCanvasChanged = true;
			}
			m_oCurrentCanvas = oCanvasReference;

			// The hook fires only when a different reference is passed, so setting the same canvas
			// twice does not rebuild subclass state.
			if (bCanvasChanged) {
				OnChangeCanvas();
			}
		}
		public void UpdatePanel() {
			if (this.InvokeRequired) {
				this.Invoke(new UpdatePanelDelegate(this.UpdatePanel), new object[] { });
				return;
			}
			OnUpdatePanel();
		}
        public virtual void OnNetworkConnectionStatusChanged() {

        }
		protected virtual void OnChangeCanvas() {

		}
		protected virtual void OnUpdatePanel() {

		}

		public virtual bool MouseOnLateralResizePos(int MouseX, int MouseY) {
			return false;
		}

		public virtual void RedrawMap() {
			if (Program.MF == null) {
				return;
			}
			Program.MF.RedrawMap();
		}
	}
}
