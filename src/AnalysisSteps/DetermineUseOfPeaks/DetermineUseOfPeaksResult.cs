/*
 * Carries three boolean peak masks to later steps such as VariablePositionCalculateQualityInData,
 * which combines ScalePeaks and QualityPeaks into its reference peaks. The arrays are stored and
 * returned by reference, with no null or length checks, so later edits to an array are seen by
 * every holder of it.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks
{
    public class DetermineUseOfPeaksResult : IAnalysisStepResult
    {
        /// <summary>
        /// VariablePositionCalculateQualityInData needs this array and m_qualityPeaks to have equal
        /// length; otherwise its ReferencePeaks is null.
        /// </summary>
        private bool[] m_scalePeaks;
        private bool[] m_qualityPeaks;
        private bool[] m_allPeaksWithinAndBetweenQWins;

        #region Constructors

        /// <summary>
        /// Constructor for the DetermineUseOfPeaksResult class
        /// </summary>
        public DetermineUseOfPeaksResult(bool[] scalePeaks, bool[] qualityPeaks, bool[] allPeaksWithinAndBetweenQWins)
        {
            m_scalePeaks = scalePeaks;
            m_qualityPeaks = qualityPeaks;
            m_allPeaksWithinAndBetweenQWins = allPeaksWithinAndBetweenQWins;
        }
        #endregion Constructors

        #region Properties

        public bool[] ScalePeaks
        {
            get
            {
                return m_scalePeaks;
            }
            set
            {
                m_scalePeaks = value;
            }
        }

        public bool[] QualityPeaks
        {
            get
            {
                return m_qualityPeaks;
            }
            set
            {
                m_qualityPeaks = value;
            }
        }

        public bool[] AllPeaksWithinAndBetweenQWins
        {
            get
            {
                return m_allPeaksWithinAndBetweenQWins;
            }
            set
            {
                m_allPeaksWithinAndBetweenQWins = value;
            }
        }
        #endregion Properties
    }
}
