/*
 * Darkens the color channels of pixels within Shadow Offset pixels of the two image edges that the
 * shadow direction points away from, leaving alpha unchanged. The darkening runs from Dark End
 * Level at the edge toward Dark Start Level at the offset distance. Pixels are read from and
 * written to byte arrays; an inactive filter returns the source bitmap itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace FantasyMaps.Filters
{
	internal class F_InnerShadowFilter : F_GenericFilter
	{
		public override string GetName()
		{
			return "Inner Shadow Filter";
		}
		public F_InnerShadowFilter()
		{
			ResetProperties(4);
			m_iProperties[0] = 0;
			m_iProperties[1] = 50;
			m_iProperties[2 ] = 10;
			m_iProperties[3] = 45;
			m_sPropertiesNames[0] = "Dark Start Level (%)";
			m_sPropertiesNames[1] = "Dark End Level (%)";
			m_sPropertiesNames[2] = "Shadow Offset (pixel)";
			m_sPropertiesNames[3] = "Shadow Direction (0/360°)";
			m_ePropertiesType[0] = FilterPropertyType.PERCENTAGE;
			m_ePropertiesType[1] = FilterPropertyType.PERCENTAGE;
			m_ePropertiesType[2] = FilterPropertyType.NUMERIC;
			m_ePropertiesType[3] = FilterPropertyType.ANGLE;
		}
		
		/// <summary>
		/// Only the start level is clamped, to 0..100; the end level, offset and direction are used
		/// as entered.
		/// </summary>
		public override void CheckProperties()
		{
			if (m_iProperties[0]<0) {m_iProperties[0] = 0;}
			if (m_iProperties[0]>100) {m_iProperties[0] = 100;}
		}
		
		
		
		
		public override Bitmap ApplyFilter(DrawingClasses.DrawingObject obj, Bitmap srcBitmap)
		{
			if (!m_bActive) {
				return srcBitmap;
			}
			
			// Lettura Srcbitmap in array veloce
			BitmapData srcBitmapData = srcBitmap.LockBits(new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
			byte[] srcPixelArray = new byte[srcBitmapData.Stride*srcBitmapData.Height];
			Marshal.Copy(srcBitmapData.Scan0, srcPixelArray, 0, srcPixelArray.Length);
			srcBitmap.UnlockBits(srcBitmapData);
			
			// Creazione bitmap destinazione
			Bitmap dstBitmap = new Bitmap(srcBitmap.Width, srcBitmap.Height);
			BitmapData dstBitmapData = dstBitmap.LockBits(new Rectangle(0, 0, dstBitmap.Width, dstBitmap.Height),ImageLockMode.WriteOnly,PixelFormat.Format32bppArgb);
			byte[] dstPixelArray = new byte[dstBitmapData.Stride*dstBitmapData.Height];
			Marshal.Copy(dstBitmapData.Scan0, dstPixelArray, 0, dstPixelArray.Length);
			
			
			// Analisi immagine src
			int x, y;
			// Converts degrees to radians using 6.28 for two pi. The band widths follow, e.g. 45°
			// with offset 10 gives about 7 pixels on each axis.
			double cosa = Math.Cos(m_iProperties[3] *6.28 / 360.0);
			double sena = Math.Sin(m_iProperties[3] *6.28 / 360.0);
			double offsetsteps_w = Math.Abs(m_iProperties[2] * cosa);
			double offsetsteps_h = Math.Abs(m_iProperties[2] * sena);
			for (x = 0; x<dstBitmap.Width; x++) {
				for (y = 0; y<dstBitmap.Height; y++) {
					byte blue = srcPixelArray[y*srcBitmapData.Stride+x*4];
					byte green = srcPixelArray[y*srcBitmapData.Stride+x*4+1];
					byte red = srcPixelArray[y*srcBitmapData.Stride+x*4+2];
					byte alpha  = srcPixelArray[y*srcBitmapData.Stride+x*4+3];
					
					// Distance from the left edge when the cosine is positive, otherwise from the
					// right edge (the rightmost pixel gives 1); y works the same way for top and
					// bottom.
					int x2 = (cosa >0) ? x : dstBitmap.Width-x;
					int y2 = (sena >0) ? y : dstBitmap.Height-y;
					bool check1 = (x2 < (offsetsteps_w));
					bool check2 = (y2 < (offsetsteps_h));
					bool check3 = false;
					
					// With an offset of 0 neither check can hold, so the division by the offset
					// below is not reached.
					if ((check1 || check2) && (!check3)) {
						// Intervento!
						double min = Math.Min(Math.Min(x2,y2),m_iProperties[2]);
						double perc = (m_iProperties[2]-min)*100.0 / m_iProperties[2];
						
						// La posizione di avvenuta dell'offset è il ciò che influirà sull'ombreggiamento
						int darklevel = m_iProperties[0]+(int)((m_iProperties[1]-m_iProperties[0]) * perc /100.0);
						blue = (byte)(blue *(100-darklevel) / 100.0);
						green = (byte)(green *(100-darklevel) / 100.0);
						red = (byte)(red*(100-darklevel) / 100.0);
					}
					
					
					dstPixelArray[y*dstBitmapData.Stride+x*4] = blue;
					dstPixelArray[y*dstBitmapData.Stride+x*4+1] = green;
					dstPixelArray[y*dstBitmapData.Stride+x*4+2] = red;
					dstPixelArray[y*dstBitmapData.Stride+x*4+3] = alpha;
					
				}
			}
		
			// Assegno risultati:
			Marshal.Copy(dstPixelArray, 0, dstBitmapData.Scan0, dstPixelArray.Length);
			dstBitmap.UnlockBits(dstBitmapData);

			return dstBitmap;
		}
	}
}
