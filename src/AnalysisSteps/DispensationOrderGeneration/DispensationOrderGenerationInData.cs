/*
 * Input for the dispensation order generation step, holding only the sequence to analyze; the
 * constructor stores it without checks and the property lets it be replaced.
 */
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration
{
	public class DispensationOrderGenerationInData : IAnalysisStepInData
	{
        #region Instance Fields (1) 

        private Sequence m_sequenceToAnalyze;
        #endregion Instance Fields 

        #region Constructors (1) 

        public DispensationOrderGenerationInData(Sequence sequenceToAnalyze)
        {
			m_sequenceToAnalyze = sequenceToAnalyze;
        }

        #endregion Constructors 

        #region Properties (1) 

		/**
		* Sequence to analyse
		*/
		public Sequence SequenceToAnalyze
		{
			get { return m_sequenceToAnalyze; }
			set { m_sequenceToAnalyze = value; }
		}


        #endregion Properties 
	}
}
