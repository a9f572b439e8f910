using System;
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// The result of the analysis of one polymorphism.
    /// </summary>
    [Serializable]
    public class PolymorphismAnalysisResult
    {
        private AnalysisQuality m_quality = new AnalysisQuality();
        private List<KeyValuePair<string, double>> m_frequencies = new List<KeyValuePair<string, double>>();
        private TheoreticalAlternative m_resultCombination;
        private TheoreticalAlternative m_normalizedResultCombination;

        public AnalysisQuality Quality
        {
            get { return m_quality; }
        }

        /// <summary>
        /// The frequency of each alternative of the region, keyed by its variable positions, in the order of the alternatives.
        /// </summary>
        public List<KeyValuePair<string, double>> Frequencies
        {
            get { return m_frequencies; }
        }

        /// <summary>
        /// The ideal histogram of the region mixed by the frequencies.
        /// </summary>
        public TheoreticalAlternative ResultCombination
        {
            get { return m_resultCombination; }
            set { m_resultCombination = value; }
        }

        /// <summary>
        /// The compensated and scaled histogram of the region mixed by the frequencies.
        /// </summary>
        public TheoreticalAlternative NormalizedResultCombination
        {
            get { return m_normalizedResultCombination; }
            set { m_normalizedResultCombination = value; }
        }
    }
}
