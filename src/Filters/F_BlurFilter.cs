/*
 * Blurs only the alpha channel. For each pixel it takes the mean alpha percentage over a square of
 * side 2 * Blur Size + 1 and multiplies the pixel's alpha by that fraction raised to the Strength.
 * Results at or below the Trasparency Start threshold become fully transparent. Pixels are read
 * once into a byte array in 32bpp ARGB and written to a new bitmap; an inactive filter returns the
 * source bitmap itself.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace FantasyMaps.Filters
{
	
	internal class F_BlurFilter : F_GenericFilter
	{
		public override string GetName()
		{
			return "Blur Filter";
		}
		public F_BlurFilter()
		{
			ResetProperties(3);
			m_iProperties[0] = 10;
			m_sPropertiesNames[0] = "Blur Size";
			m_ePropertiesType[0] = FilterPropertyType.NUMERIC;
			m_iProperties[1] = 2;
			m_sPropertiesNames[1] = "Blur Strength (1-5)";
			m_ePropertiesType[1] = FilterPropertyType.NUMERIC;
			m_iProperties[2] = 0;
			m_sPropertiesNames[2] = "Trasparency Start %";
			m_ePropertiesType[2] = FilterPropertyType.PERCENTAGE;
		}
		
		/// <summary>
		/// Only the strength is clamped, to 1..5; the size and the threshold are left as entered.
		/// </summary>
		public override void CheckProperties()
		{
			if (m_iProperties[1]<1) {m_iProperties[1] = 1;}
			if (m_iProperties[1]>5) {m_iProperties[1] = 5;}
		}
		
		
		


		protected int GetAlpha(int x, int y, int Stride, byte[] pixelBuffer)
		{
				
				// Format32bppArgb stores the bytes as B, G, R, A, so offset 3 is alpha.
				return (pixelBuffer[y*Stride+x*4+3]);				
		}
		
		
		protected int GetAlphaPerc(int x, int y, int Stride, byte[] pixelBuffer)
		{
			return (int)(GetAlpha(x, y, Stride,pixelBuffer) * 100.0 / 255);
		}
		
		public override Bitmap ApplyFilter(DrawingClasses.DrawingObject obj, Bitmap srcBitmap)
		{
			if (!m_bActive) {
				return srcBitmap;
			}

			/*
			 *		ALGORITMO OTTIMIZZATO:
			 *  TUTTO IL LAVORO SI SVOLGE QUI SU PIXELARRAY. NON CHIAMARE BITMAP.GETPIXEL,
			 *  BITMAP.SETPIXEL O BITMAP.LOCKBITS
			 *  Operazioni di blurring eseguite con la tecnica delle medie mobili su matrice quadraticaa
			 */
			BitmapData srcBitmapData = srcBitmap.LockBits(new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
			byte[] srcPixelArray = new byte[srcBitmapData.Stride*srcBitmapData.Height];
			Marshal.Copy(srcBitmapData.Scan0, srcPixelArray, 0, srcPixelArray.Length);
			srcBitmap.UnlockBits(srcBitmapData);

			int[] blur_alphamap = new int[srcBitmap.Width*srcBitmap.Height];
			int j, i,k;
			// E.g. a Blur Size of 10 gives a 21-pixel window.
			int actual_pixelblursize = m_iProperties[0]*2+1;
			
			// Media rispetto all'asse delle ascisse
			for (i = 0; i<srcBitmap.Width; i++) {
				// Rispetto all'ascissa
				AverageMatrix a_matrix = new AverageMatrix(actual_pixelblursize,actual_pixelblursize);
				int[] row = new int[actual_pixelblursize];
				// Slides the window down each column. j starts at minus Blur Size so the window
				// fills with rows j + Blur Size ahead, and averages are stored only once j reaches
				// 0. Pixels outside the image count as 0, so edges fade.
				for (j = -1*m_iProperties[0]; j<srcBitmap.Height; j++) {
					// Rispetto all'ordinata. Scendo "a blocchi"
					row = new int[actual_pixelblursize];
					int l = 0;
					for (k = i-m_iProperties[0]; k<=i+m_iProperties[0];k++) {
						if ((k>=0) && (k<srcBitmap.Width) && j+m_iProperties[0]<srcBitmap.Height) {
							row[l] = GetAlphaPerc(k,j+m_iProperties[0],srcBitmapData.Stride,srcPixelArray);
						} else {
							row[l] = 0;
						}
						l++;
					}
					int actual_alphaavg = a_matrix.InsertRowAndGetAverage(row);
					if (j>=0)
						   blur_alphamap[j*srcBitmap.Width+i] = actual_alphaavg;
				}
			}
			
			// E.g. 10% gives 25; only alphas above this are kept.
			byte alpha_min_level = (byte)(m_iProperties[2]*255 / 100.0);
			for (i = 0; i<srcBitmap.Width; i++) {
				for (j = 0; j<srcBitmap.Height; j++) {
					byte newalpha = srcPixelArray[j*srcBitmapData.Stride+i*4+3];
					double factor = blur_alphamap[j*srcBitmap.Width+i] / 100.0;
					// E.g. alpha 200, window mean 50%, strength 2 gives 200 * 0.25 = 50.
					newalpha = (byte)(newalpha*(Math.Pow(factor,m_iProperties[1])));
					srcPixelArray[j*srcBitmapData.Stride+i*4+3] = (newalpha > alpha_min_level) ? newalpha : (byte)(0);
				}
			}


			
			Bitmap dstBitmap = new Bitmap(srcBitmap.Width, srcBitmap.Height);
			BitmapData dstBitmapData = dstBitmap.LockBits(new Rectangle(0, 0, dstBitmap.Width, dstBitmap.Height),ImageLockMode.WriteOnly,PixelFormat.Format32bppArgb);
			Marshal.Copy(srcPixelArray, 0, dstBitmapData.Scan0, srcPixelArray.Length);
			dstBitmap.UnlockBits(dstBitmapData);

			return dstBitmap;
		}
	}
}
