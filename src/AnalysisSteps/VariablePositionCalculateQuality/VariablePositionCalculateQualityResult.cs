/*
 * Wraps a TheoreticalHistogram for the variable position quality step. Unlike the other result
 * shown, it can only be set through the constructor, since the property has no setter.
 */
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality
{
	public class VariablePositionCalculateQualityResult : IAnalysisStepResult
	{
        #region Instance Fields (1) 

        private TheoreticalHistogram m_theoreticalHistogram;
        #endregion Instance Fields 

        #region Constructors (1) 

        public VariablePositionCalculateQualityResult(TheoreticalHistogram theoreticalHistogram)
        {
			m_theoreticalHistogram = theoreticalHistogram;
        }

        #endregion Constructors 

        #region Properties (1) 

		public TheoreticalHistogram TheoreticalHistogram
		{
			get { return m_theoreticalHistogram; } 
		}


        #endregion Properties 
	}
}
