using System;
using System.Collections.Generic;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// The quality of an analysis: the worst quality added and all warnings.
    /// </summary>
    [Serializable]
    public class AnalysisQuality
    {
        private Quality m_quality = Quality.NONE;
        private List<Warning> m_warnings = new List<Warning>();

        public Quality Quality
        {
            get { return m_quality; }
        }

        public List<Warning> Warnings
        {
            get { return m_warnings; }
        }

        /// <summary>
        /// Adds a quality; the analysis quality becomes the worst one added.
        /// </summary>
        public void AddQuality(Quality quality)
        {
            if (quality > m_quality)
            {
                m_quality = quality;
            }
        }

        public void AddWarning(Warning warning)
        {
            m_warnings.Add(warning);
        }
    }
}
