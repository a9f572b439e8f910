using Sellezo.PyroSmart.Utils;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration
{
	//------------------------------------------------------------------------+
	// Class   : DispensationOrderGenerationParameters
	// Purpose : Parameters for the Dispensation Order Generation analysis step
	//------------------------------------------------------------------------*/
	public class DispensationOrderGenerationParameters : IAnalysisStepParameters
	{
		/// <summary>
		/// Every field stays 0 when the constructor gets a null provider.
		/// </summary>
		private int m_shortestDistanceBetweenBlanks;
		private int m_minimalNumberOfConstantPeaks;
		private int m_maximalNumberOfTrailingConstantPeaks;
		private int m_maxReferencePeakMultiplicity;
		private int m_minPeakMultiplicityForDoubleDispensation;
        private int m_maxNrOfOutOfPhaseAlleles;
        private int m_dispensationOrderLengthWarningLimit;
        private int m_longOutOfPhaseStretchLimit;
        private int m_nrOfUniqueDispensationInLongInDels;
        private int m_inDelHomopolymerWarningLimit;

		/// <summary>
		/// A null provider is accepted and leaves all limits at 0. Only
		/// ShortestDistanceBetweenBlanks has a setter, so every other value is fixed once
		/// constructed.
		/// </summary>
		public DispensationOrderGenerationParameters(IDispensationOrderGenerationDefaultParameterProvider defaultParameters)
		{
			if (defaultParameters != null)
			{
				m_shortestDistanceBetweenBlanks = defaultParameters.ShortestDistanceBetweenBlanks;
				m_minimalNumberOfConstantPeaks = defaultParameters.MinimalNumberOfConstantPeaks;
				m_maximalNumberOfTrailingConstantPeaks = defaultParameters.MaximalNumberOfTrailingConstantPeaks;
				m_maxReferencePeakMultiplicity = defaultParameters.MaxReferencePeakMultiplicity;
				m_minPeakMultiplicityForDoubleDispensation = defaultParameters.MinPeakMultiplicityForDoubleDispensation;
                m_maxNrOfOutOfPhaseAlleles = defaultParameters.MaxNrOfOutOfPhaseAlleles;
                m_dispensationOrderLengthWarningLimit = defaultParameters.DispensationOrderLengthWarningLimit;
                m_longOutOfPhaseStretchLimit = defaultParameters.LongOutOfPhaseStretchLimit;
                m_nrOfUniqueDispensationInLongInDels = defaultParameters.NrOfUniqueDispensationInLongInDels;
                m_inDelHomopolymerWarningLimit = defaultParameters.InDelHomopolymerWarningLimit;
			}
		}

		/*------------------------------------------------------------------------+
		  Properties
		  ------------------------------------------------------------------------*/
		/// <summary>
		/// Shortest distance between blanks
		/// </summary>
		public int ShortestDistanceBetweenBlanks
		{
			get { return m_shortestDistanceBetweenBlanks; }
			set { m_shortestDistanceBetweenBlanks = value; }
		}

		/// <summary>
		/// Minimal number of reference peaks
		/// </summary>
		public int MinimalNumberOfReferencePeaks
		{
			// Returns the value read from the provider's MinimalNumberOfConstantPeaks. The
			// reference and constant names denote the same setting here.
			get { return m_minimalNumberOfConstantPeaks; }
		}

		/// <summary>
		/// Maximal number of trailing reference peaks
		/// </summary>
		public int MaximalNumberOfTrailingReferencePeaks
		{
			// Returns the value read from the provider's MaximalNumberOfTrailingConstantPeaks,
			// under the reference name.
			get { return m_maximalNumberOfTrailingConstantPeaks; }
		}

		/// <summary>
		/// Max reference peak multiplicity
		/// </summary>
		public int MaxReferencePeakMultiplicity
		{
			get { return m_maxReferencePeakMultiplicity; }
		}

		/// <summary>
		/// Min peak multiplicity for double dispensation
		/// </summary>
		public int MinPeakMultiplicityForDoubleDispensation
		{
			get { return m_minPeakMultiplicityForDoubleDispensation; }
		}

        /// <summary>
        /// Max number of out-of-phase alleles for a variable region
        /// </summary>
        public int MaxNrOfOutOfPhaseAlleles
        {
            get { return m_maxNrOfOutOfPhaseAlleles; }
        }

        /// <summary>
        /// Seqpos after which Error Codes are raised
        /// </summary>
        public int DispensationOrderLengthWarningLimit
        {
            get { return m_dispensationOrderLengthWarningLimit; }
        }

        /// <summary>
        /// Limit for long out of phase stretches
        /// </summary>
        public int LongOutOfPhaseStretchLimit
        {
            get { return m_longOutOfPhaseStretchLimit; }
        }

        /// <summary>
        /// Limit for in-dels in areas with long out of phase stretches
        /// </summary>
        public int NrOfUniqueDispensationInLongInDels
        {
            get { return m_nrOfUniqueDispensationInLongInDels; }
        }

        /// <summary>
        /// Limit for in-dels, combined with long out of phase
        /// </summary>
        public int InDelHomopolymerWarningLimit
        {
            get { return m_inDelHomopolymerWarningLimit; }
        }
	}
}
