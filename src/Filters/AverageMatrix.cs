/*
 * Keeps a running mean over a sizeX by sizeY window that is filled one row at a time in a circular
 * buffer. Each insert replaces the oldest row and adjusts the mean by the difference of the two
 * sums. The window starts as zeros, so early averages include them.
 */
namespace FantasyMaps.Filters
{
	internal class AverageMatrix
	{
		protected int[,] m_aValues;
		protected float m_aAverage;
		protected int m_iPointerY;
		protected int m_iSizeX;
		protected int m_iSizeY;
		public AverageMatrix(int sizex, int sizey)
		{	
			m_aValues = new int[sizex,sizey];
			for (int i = 0; i<sizex; i++) {
				for (int j = 0; j<sizey; j++) {
					m_aValues[i,j] = 0;
				}
			}
			m_aAverage = 0;
			m_iPointerY = 0;
			m_iSizeX = sizex;
			m_iSizeY = sizey;
		}
		
		public int InsertRowAndGetAverage(int[] values)
		{
			int i;
			int remove_sum = 0;
			int add_sum = 0;
			for(i=0; i<m_iSizeX; i++) {
				add_sum += values[i];
				remove_sum += m_aValues[i,m_iPointerY];
				m_aValues[i,m_iPointerY] = values[i];
			}
			// Example for 3x3: mean 10 (total 90), replaced row sum 0, new row sum 30 gives 120 /
			// 9 = 13.33, returned as 13.
			m_aAverage = (m_aAverage*(m_iSizeY*m_iSizeX)-remove_sum+add_sum) / (m_iSizeY*m_iSizeX) ;
			m_iPointerY++;
			if (m_iPointerY >= m_iSizeY) {
				m_iPointerY = 0;
			}
			return (int)m_aAverage;
		}
		
		public int GetAverage()
		{
			return (int)m_aAverage;
		}
	}
}
