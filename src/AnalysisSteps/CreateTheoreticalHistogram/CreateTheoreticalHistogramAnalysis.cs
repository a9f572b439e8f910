/*
 * Turns the sequence and dispensation order carried by a CreateTheoreticalHistogramInData into a
 * TheoreticalHistogram and wraps it in a CreateTheoreticalHistogramResult, with the histogram
 * constructor doing the actual computation.
 */
using System;
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram
{
	public class CreateTheoreticalHistogramAnalysis : BaseAnalysisStep
	{
        #region Fields (1) 

		#endregion Fields 

        #region Constructors (1) 


	
		public CreateTheoreticalHistogramAnalysis()
        {
            
        }

        #endregion Constructors 

        #region Methods (2) 

		
        public static CreateTheoreticalHistogramResult Calculate(CreateTheoreticalHistogramInData inData, 
																CreateTheoreticalHistogramParameters parameters)			
		{
			// A null input is rejected here because the next line dereferences it; its two
			// properties are passed on unchecked.
			if (inData == null) throw new ArgumentNullException("inData");                        

			TheoreticalHistogram theoreticalHistogram = new TheoreticalHistogram(inData.SequenceToAnalyze, inData.DispensationOrder);
			
			return new CreateTheoreticalHistogramResult(theoreticalHistogram);
		}
        #endregion Methods 									


	}
}
