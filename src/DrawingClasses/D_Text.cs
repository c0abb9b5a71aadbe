/*
 * Draws a block of text on top of the inherited rectangle. It keeps the text, font, colour,
 * alignment and an auto-resize flag. Most setters clear the cached render bitmap only when the
 * value really changes. With auto-resize on, the rectangle's Width and Height follow the measured
 * size of the text. Rendering first builds the rectangle's own bitmap, centres it inside a bitmap
 * big enough for the text, and then draws the text at the chosen alignment. The XML save and load
 * write and read the text fields in one fixed order.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Drawing.Imaging;

using FantasyMaps.DragManagementEngine;

namespace FantasyMaps.DrawingClasses
{
	/// <summary>
	/// The default object shows the word "Text" in 16-point Arial with no border or fill, and a
	/// single click places it.
	/// </summary>
	class D_Text : D_Rectangle
	{
		public enum TextHorizontalAlign
		{
			LEFT, CENTER, RIGHT
		};

		public enum TextVerticalAlign
		{
			TOP, MIDDLE, BOTTOM
		};

		// attributi
		private string m_sText = "";
		private Font m_oFont;
		private Color m_oFontColor;
		private TextVerticalAlign m_eVerticalAlign = TextVerticalAlign.TOP;
		private TextHorizontalAlign m_eHorizontalAlign = TextHorizontalAlign.LEFT;
		/// <summary>
		/// When this is true, changing the text or the font resizes the rectangle to fit the
		/// measured text.
		/// </summary>
		private bool m_bAutoResize = true;    // automaticamente ridimensiona la casella contenente il testo

		public D_Text()
		{
			m_sName = "Text";
			m_oFont = new Font("Arial", 16);
			m_oFontColor = Color.Black;
			m_sText = "Text";
			AutoResize();

			// aggiusto default: nessun bordo, nessun riempimento
			LineStyle = LINE_STYLE.None;
			FillStyle = FILL_STYLE.None;

			m_oGME = new INS_SingleClick(this);
		}

		// racchiude il testo all'interno d'un rettangolo
		public void AutoResize()
		{
			// calcola il size del testo
			Size szText = TextRenderer.MeasureText(m_sText, m_oFont);

			// setto il rettangolo alle dimensioni del testo
			Width = szText.Width;
			Height = szText.Height;
		}

		public void SetText(string newText)
		{
			// The comparison is made before the overwrite, so an unchanged string neither resizes
			// nor invalidates the render.
			bool cresize = string.Compare(m_sText, newText) != 0;
			m_sText = newText;
			if (m_bAutoResize && cresize)
			{
				AutoResize();
			}

			if (cresize) {
				ResetRenderBitmap();
			}
		}

		public string GetText()
		{
			return m_sText;
		}

		// accesso al font
		public Font GetFont()
		{
			return m_oFont;
		}

		public void SetFont(Font newFont)
		{
			// A new font always resets the render, even when it is the same font.
			m_oFont = newFont;
			if (m_bAutoResize)
			{
				AutoResize();
			}
			ResetRenderBitmap();
		}

		public void SetFontColor(Color newColor)
		{
			bool fcresize = m_oFontColor != newColor;
			m_oFontColor = newColor;
			if (fcresize) {
				ResetRenderBitmap();
			}
		}

		public Color GetFontColor()
		{
			return m_oFontColor;
		}

		// allineamento verticale testo
		public void SetVerticalTextAlign(TextVerticalAlign align)
		{
			bool cresize = m_eVerticalAlign != align;
			m_eVerticalAlign = align;
			if (cresize) {
				ResetRenderBitmap();
			}
		}

		// allineamento orizzontale testo
		public void SetHorizontalTextAlign(TextHorizontalAlign align)
		{
			bool cresize = m_eHorizontalAlign != align;
			m_eHorizontalAlign = align;
			if (cresize) {
				ResetRenderBitmap();
			}
		}

		public TextVerticalAlign GetVerticalTextAlign()
		{
			return m_eVerticalAlign;
		}

		public TextHorizontalAlign GetHorizontalTextAlign()
		{
			return m_eHorizontalAlign;
		}

		// accesso autoResize
		public void SetAutoResize(Boolean value)
		{
			// The new flag resizes nothing by itself; it only affects later SetText and SetFont
			// calls.
			var cresize = m_bAutoResize != value;
			m_bAutoResize = value;
			if (cresize) {
				ResetRenderBitmap();
			}
		}

		public Boolean GetAutoResize()
		{
			return m_bAutoResize;
		}

		// metodi di base
		public override void CopyDrawingProperties(DrawingObject src)
		{
			// Fonts are reference objects, so the copy shares the source's Font instance rather
			// than getting its own.
			base.CopyDrawingProperties(src);
			if (src is D_Text)
			{
				// copio tutti gli attributi nuovi
				m_oFont = ((D_Text)src).GetFont();
				m_oFontColor = ((D_Text)src).GetFontColor();
				m_bAutoResize = ((D_Text)src).GetAutoResize();
				m_eVerticalAlign = ((D_Text)src).GetVerticalTextAlign();
				m_eHorizontalAlign = ((D_Text)src).GetHorizontalTextAlign();
				m_sText = ((D_Text)src).GetText();
			}
		}

		public override void UpdateRenderBitmap()
		{
			base.UpdateRenderBitmap();

			// calcola il size del testo
			Size szText = TextRenderer.MeasureText(m_sText, m_oFont);

			// allargo il bitmap se necessario
			int BitmapWidth = 0;
			int BitmapHeight = 0;
			if (m_oRenderBitmap != null) {
				BitmapWidth = m_oRenderBitmap.Width;
				BitmapHeight = m_oRenderBitmap.Height;
			}
			// The bitmap is at least as large as the text plus (border − 1) on each side. Example:
			// with border 3, text 80×20 and a base render of 100×30, the result is max(100, 84) by
			// max(30, 24), which is 100×30.
			if (BitmapWidth <  2 * (m_iBorderThickness - 1) + szText.Width ) {
				BitmapWidth = 2 * (m_iBorderThickness - 1) + szText.Width;
			}
			if (BitmapHeight < 2 * (m_iBorderThickness - 1) + szText.Height) {
				BitmapHeight = 2 * (m_iBorderThickness - 1) + szText.Height;
			}
			Bitmap newBitmap = newBitmap = new Bitmap(BitmapWidth, BitmapHeight);
			Graphics gc = Graphics.FromImage(newBitmap);

			// copio il precedente render nel centro
			if (m_oRenderBitmap != null) {
				// The base rectangle render is centred in the possibly larger bitmap.
				gc.DrawImage(
					m_oRenderBitmap,
					new Point(
						(BitmapWidth - m_oRenderBitmap.Width) / 2,
						(BitmapHeight - m_oRenderBitmap.Height) / 2
						)
					);
			}

			// calcola allineamenti
			int textX = m_iBorderThickness - 1;
			// In the 100-pixel example, LEFT gives x=2, CENTER gives 50−40 = 10, and RIGHT gives
			// 100−2−80 = 18; the vertical cases follow the same pattern.
			if (m_eHorizontalAlign == TextHorizontalAlign.CENTER) {
				textX = BitmapWidth / 2 - szText.Width / 2;
			}
			if (m_eHorizontalAlign == TextHorizontalAlign.RIGHT) {
				textX = BitmapWidth - (m_iBorderThickness - 1) - szText.Width;
			}

			int textY = m_iBorderThickness - 1;
			if (m_eVerticalAlign == TextVerticalAlign.MIDDLE) {
				textY = BitmapHeight / 2 - szText.Height / 2;
			}
			if (m_eVerticalAlign == TextVerticalAlign.BOTTOM) {
				textY = BitmapHeight - (m_iBorderThickness - 1) - szText.Height;
			}

			SolidBrush fontColorBrush = new SolidBrush(m_oFontColor);
			StringFormat objStringFormat = new StringFormat();
			gc.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			gc.DrawString(m_sText, m_oFont, fontColorBrush, textX, textY, objStringFormat);
			m_oRenderBitmap = newBitmap;
		}

		public override void SaveXML_body(Sequencer seq, string Filename, XmlWriter writer)
		{
			base.SaveXML_body(seq, Filename, writer);
			writer.WriteElementString("Text", m_sText);
			// The colour is stored as a signed ARGB integer, which ReadXML_Body turns back with
			// Color.FromArgb.
			writer.WriteElementString("FontColor", m_oFontColor.ToArgb().ToString());
			writer.WriteElementString("Font", DrawingObject.FontToString(m_oFont));
			writer.WriteElementString("AutoResize", m_bAutoResize.ToString());
			writer.WriteElementString("TextHAlign", m_eHorizontalAlign.ToString());
			writer.WriteElementString("TextVAlign", m_eVerticalAlign.ToString());
		}

		public override void ReadXML_Body(Sequencer seq, string Filename, XmlReader reader)
		{
			base.ReadXML_Body(seq, Filename, reader);
			// These assignments bypass the setters, so nothing is resized here and the final
			// ResetRenderBitmap is needed.
			m_sText = reader.ReadElementContentAsString("Text", "");
			SetFontColor(Color.FromArgb(reader.ReadElementContentAsInt("FontColor", "")));
			m_oFont = DrawingObject.FontFromString(reader.ReadElementContentAsString("Font", ""));
			// Parsed by Boolean.Parse, which accepts the "True" and "False" text written by
			// bool.ToString.
			SetAutoResize(Boolean.Parse(reader.ReadElementContentAsString("AutoResize", "")));
			m_eHorizontalAlign = DrawingObject.EnumFromString<TextHorizontalAlign>(reader.ReadElementContentAsString("TextHAlign", ""));
			m_eVerticalAlign = DrawingObject.EnumFromString<TextVerticalAlign>(reader.ReadElementContentAsString("TextVAlign", ""));
			ResetRenderBitmap();
		}

		public override bool GetPropertyPanelVisible(PropertyPanel_Id id)
		{
			// TEXT is in the panel set alongside the rectangle-style coordinates, border, fill,
			// filters and effects panels.
			return  base.GetPropertyPanelVisible(id) || 
				(id == PropertyPanel_Id.COORDS || id == PropertyPanel_Id.BORDER || id == PropertyPanel_Id.FILL || 
				 id == PropertyPanel_Id.FILTERS || id == PropertyPanel_Id.TEXT || id == PropertyPanel_Id.EFFECTS);
		}
	}
}
