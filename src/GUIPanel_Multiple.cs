/*
 * Draws a row of tab titles across the top of the panel and switches the selected tab when the
 * user clicks in that strip. Titles are registered with AddTitle. Each paint recomputes the drawn
 * width of every title, and a click walks those cached widths to find which title lies under the
 * mouse. Subclasses hide titles through IsTitleVisible and react to a new selection in
 * OnChangeDisplayedPanel.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace FantasyMaps {
	class GUIPanel_Multiple: GUIPanel {
		protected int SelectedPanel {
			get {
				return m_iSelectedPanel;
			}
			set {
				m_iSelectedPanel = value;
			}
		}

		List<string> m_lTitleList = new List<string>();
		/// <summary>
		/// Widths from the last paint, one per title in the same order, with 0 for a hidden title;
		/// click hit-testing reads only this list.
		/// </summary>
		List<int> m_lTitleSizeList = new List<int>();
		List<int> m_lTitlePreferredSizeList = new List<int>();
		int m_iSelectedPanel = -1;

		public GUIPanel_Multiple() {
			this.Paint += new PaintEventHandler(this.OnPaintMultiplePanel);
			this.MouseUp += new MouseEventHandler(OnPanelMouseUp);
		}
		protected void AddTitle(string newTitle) {
			AddTitle(newTitle, -1);
		}
		/// <summary>
		/// A Size of -1 is passed through to MainForm.PaintTabBox as the preferred width. Adding
		/// the first title selects tab 0.
		/// </summary>
		protected void AddTitle(string newTitle, int Size) {
			m_lTitleList.Add(newTitle);
			m_lTitlePreferredSizeList.Add(Size);
			if (m_iSelectedPanel == -1) {
				m_iSelectedPanel = 0;
			}
		}
		protected virtual bool IsTitleVisible(int pos) {
			return true;
		}
		protected void OnPaintMultiplePanel(object sender, PaintEventArgs e) {
			m_lTitleSizeList.Clear();

			// If the form is minimized then return
			if (this.Width == 0) {
				return;
			}

			int i;
			int TitleSize = 0;
			for (i = 0; i < m_lTitleList.Count; i++) {
				if (IsTitleVisible(i)) {
					int iTabSize = MainForm.PaintTabBox(e.Graphics, TitleSize, 0, m_lTitlePreferredSizeList[i], m_lTitleList[i], m_iSelectedPanel == i, false);
					m_lTitleSizeList.Add(iTabSize);
					TitleSize += iTabSize;
				} else {
					// A zero entry keeps indices aligned with m_lTitleList; a zero-width tab can
					// never be hit, because the click test needs MouseX < size + 0 after MouseX >=
					// size.
					m_lTitleSizeList.Add(0);
				}
			}
			e.Graphics.DrawRectangle(MainForm.TitleBorderPen, 0, 15, this.Width, this.Height - 15);
		}
		protected virtual void OnChangeDisplayedPanel() {

		}
		private void OnPanelMouseUp(object sender, MouseEventArgs e) {
			if (e.Y < 25) {
				SelectCurrentPanel(e.X);
			}
		}
		/// <summary>
		/// Walks cumulative widths: with widths 60 and 80, x = 70 fails 70 &lt; 60, then passes 70
		/// &lt; 140 and selects tab 1. A click past the last tab changes nothing.
		/// </summary>
		private void SelectCurrentPanel(int MouseX) {
			int size = 0;
			for (int i = 0; i < m_lTitleSizeList.Count; i++) {
				if (MouseX < size + m_lTitleSizeList[i]) {
					bool bChanged = m_iSelectedPanel != i;
					m_iSelectedPanel = i;
					if (bChanged) {
						OnChangeDisplayedPanel();
					}
					this.Invalidate();
					return;
				}
				size += m_lTitleSizeList[i];
			}
		}
	}
}
