using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CalculateQuality
{
    /// <summary>
    /// The parameters the quality steps share: the ones the helpers of CalculateQualityAnalysis read.
    /// </summary>
    public class CalculateQualityParameters : IAnalysisStepParameters
    {
        private double m_missingPeaksInCycleDetectionLimit;
        private double m_substratePeakSNLimit;
        private ValuePair<double, double> m_substratePeaksLimits;
        private ValuePair<double, double> m_rluCutoffLimits;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="defaultValues">
        /// The provider of the default values
        /// </param>
        public CalculateQualityParameters(ICalculateQualityDefaultParameterProvider defaultValues)
        {
            m_missingPeaksInCycleDetectionLimit = defaultValues.MissingPeaksInCycleDetectionLimit;
            m_substratePeakSNLimit = defaultValues.SubstratePeakSNLimit;
            m_substratePeaksLimits = defaultValues.SubstratePeaksLimits;
            m_rluCutoffLimits = defaultValues.RluCutoffLimits;
        }

        /// <summary>
        /// A peak lower than this share of its scale factor counts as missing.
        /// </summary>
        public double MissingPeaksInCycleDetectionLimit
        {
            get { return m_missingPeaksInCycleDetectionLimit; }
            set { m_missingPeaksInCycleDetectionLimit = value; }
        }

        /// <summary>
        /// Signal-to-noise ratio from which the substrate peak counts as a peak.
        /// </summary>
        public double SubstratePeakSNLimit
        {
            get { return m_substratePeakSNLimit; }
            set { m_substratePeakSNLimit = value; }
        }

        /// <summary>
        /// Check and fail limits of the substrate peak height relative to the template scale factor.
        /// </summary>
        public ValuePair<double, double> SubstratePeaksLimits
        {
            get { return m_substratePeaksLimits; }
            set { m_substratePeaksLimits = value; }
        }

        /// <summary>
        /// Check and fail limits of the mean scale factor of a variable region.
        /// </summary>
        public ValuePair<double, double> RluCutoffLimits
        {
            get { return m_rluCutoffLimits; }
            set { m_rluCutoffLimits = value; }
        }
    }
}
