/*
 * Wraps the compensated theoretical histogram produced by
 * CompensateTheoreticalHistogramAnalysis.Calculate so that it can be passed on as an analysis step
 * result. The histogram is held by reference and is not checked for null.
 */
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram
{
    public class CompensateTheoreticalHistogramResult : IAnalysisStepResult
    {
        private TheoreticalHistogram m_compensatedTheoreticalHistogram;

        #region Constructors

        /// <summary>
        /// Constructor for the CompensateTheoreticalHistogramResult class
        /// </summary>
        public CompensateTheoreticalHistogramResult(TheoreticalHistogram compensatedTheoreticalHistogram)
        {
            m_compensatedTheoreticalHistogram = compensatedTheoreticalHistogram;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns the very object the constructor or setter received, not a copy.
        /// </summary>
        public TheoreticalHistogram CompensatedTheoreticalHistogram
        {
            get
            {
                return m_compensatedTheoreticalHistogram;
            }
            set
            {
                m_compensatedTheoreticalHistogram = value;
            }
        }
        #endregion Properties
    }
}
