/*
 * Result object for the peak statistics step; it holds no data, because that step's output goes to
 * text files instead.
 */
using Sellezo.PyroSmart.Analysis.Structures;
using System.Windows.Forms;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;
using Sellezo.PyroSmart.Utils;


namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PeakStatistics
{
	public class PeakStatisticsResult : IAnalysisStepResult
	{
		#region Constructors (1) 

       		public PeakStatisticsResult()
		{
			 
		}

		#endregion Constructors 
	}
}
