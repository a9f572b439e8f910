/*
 * Holds the TheoreticalHistogram built by the theoretical histogram step for later steps to read;
 * it is stored as given at construction and can be replaced through the setter.
 */
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram
{
	public class CreateTheoreticalHistogramResult : IAnalysisStepResult
	{
        #region Instance Fields (1) 

        private TheoreticalHistogram m_theoreticalHistogram;
        #endregion Instance Fields 

        #region Constructors (1) 

        public CreateTheoreticalHistogramResult(TheoreticalHistogram theoreticalHistogram)
		{
			m_theoreticalHistogram = theoreticalHistogram;
		}

        #endregion Constructors 

        #region Properties (1) 

		/**
		* Ideal theoretical histogram
		*/
		public TheoreticalHistogram TheoreticalHistogram
		{
			get { return m_theoreticalHistogram; }
			set { m_theoreticalHistogram = value; }
		}


        #endregion Properties 
	}
}
