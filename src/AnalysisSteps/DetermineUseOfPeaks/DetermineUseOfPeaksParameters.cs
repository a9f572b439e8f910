/*
 * Holds the settings a peak-use step reads. Three numeric limits are copied once from a default
 * provider when the object is built. Two per-peak flag arrays can be filled only through their
 * properties. With a null provider the numbers stay at zero and the arrays stay null, so callers
 * must set them afterwards.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks
{
    public class DetermineUseOfPeaksParameters : IAnalysisStepParameters
    {
        private int m_nrOfIncludedDispensationsAfterVariableRegion;
        private int m_minimumNumberOfPeaksInWindow;
        private double m_maxPeakHeight;
        private bool[] m_userDefinedScalePeaks;
        private bool[] m_userDefinedQualityPeaks;

        public DetermineUseOfPeaksParameters(IDetermineUseOfPeaksDefaultParameterProvider defaultParameters)
        {
            // A null provider is allowed; it simply skips the copy, leaving each number at its
            // type default of zero.
            if (defaultParameters != null)
            {
                m_maxPeakHeight = defaultParameters.MaxPeakHeight;
                // The provider's quality-peak count fills the dispensation count here; the two
                // names differ but map one to one.
                m_nrOfIncludedDispensationsAfterVariableRegion = defaultParameters.NrOfIncludedQualityPeaksAfterVariableRegion;
                m_minimumNumberOfPeaksInWindow = defaultParameters.MinimumNumberOfPeaksInWindow;
            }
        }

        public int NrOfIncludedDispensationsAfterVariableRegion
        {
            get { return m_nrOfIncludedDispensationsAfterVariableRegion; }
            set { m_nrOfIncludedDispensationsAfterVariableRegion = value; }
        }

        public int MinimumNumberOfPeaksInWindow
        {
            get { return m_minimumNumberOfPeaksInWindow; }
            set { m_minimumNumberOfPeaksInWindow = value; }
        }

        public double MaxPeakHeight
        {
            get { return m_maxPeakHeight; }
            set { m_maxPeakHeight = value; }
        }
        /// <summary>
        /// Null until assigned; the setter stores the caller's array reference, so later changes
        /// the caller makes to it show through here.
        /// </summary>
        public bool[] UserDefinedScalePeaks
        {
            get { return m_userDefinedScalePeaks; }
            set { m_userDefinedScalePeaks = value; }
        }
        public bool[] UserDefinedQualityPeaks
        {
            get { return m_userDefinedQualityPeaks; }
            set { m_userDefinedQualityPeaks = value; }
        }
    }


}
