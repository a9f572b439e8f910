using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A stretch of dispensations: its first dispensation and its length.
    /// </summary>
    [Serializable]
    public class SequenceArea
    {
        private int m_start;
        private int m_length;

        public SequenceArea(int start, int length)
        {
            m_start = start;
            m_length = length;
        }

        public int Start
        {
            get { return m_start; }
        }

        public int Length
        {
            get { return m_length; }
        }
    }
}
