/*
 * Carries the two inputs the theoretical histogram step reads: the dispensation order, taken from
 * a run data provider at construction, and the sequence to analyze. Both stay settable, so a
 * caller can replace either before running the analysis.
 */
using System;
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram
{
	public class CreateTheoreticalHistogramInData : IAnalysisStepInData
	{
        #region Instance Fields (2) 

        private String m_dispensationOrder;
        private Sequence m_sequenceToAnalyze;
        #endregion Instance Fields 

        #region Constructors (1) 

        public CreateTheoreticalHistogramInData(
            IRunDataProvider analysisInData,
            Sequence sequenceToAnalyze)
        {
			if (analysisInData == null) throw new ArgumentNullException("analysisInData");
            // The string is read once here, so later changes to the provider's DispOrder are not
            // reflected in this object.
            m_dispensationOrder = analysisInData.DispOrder;
			m_sequenceToAnalyze = sequenceToAnalyze;
        }

        #endregion Constructors 

        #region Properties (2) 

		/**
		* Dispensation order
		*/
		public String DispensationOrder
		{
			get { return m_dispensationOrder; }
			set { m_dispensationOrder = value; }
		}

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
