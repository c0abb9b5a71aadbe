namespace FantasyMaps
{
    /// <summary>
    /// Numbers the side-car image files written beside a map or campaign file, so that every
    /// image saved in one save gets its own number.
    /// </summary>
    public class Sequencer
    {
        protected int m_iFileRef = 0;

        public Sequencer()
        {
        }

        /// <summary>
        /// Returns 1 after a reset, then 2, 3, ...
        /// </summary>
        public int GetNextFileReference()
        {
            m_iFileRef++;
            return m_iFileRef;
        }

        public void ResetFileRef()
        {
            m_iFileRef = 0;
        }
    }
}
