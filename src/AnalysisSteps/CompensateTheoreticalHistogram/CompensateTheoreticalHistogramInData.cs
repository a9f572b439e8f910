/*
 * Holds the theoretical histogram as the input object of an analysis step, behind the
 * IAnalysisStepInData interface. The histogram given to the constructor can be replaced later
 * through the read-write property.
 */
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram
{
	//------------------------------------------------------------------------+
	// Class   : CompensateTheoreticalHistogramInData
	// Purpose : The CompensateTheoreticalHistogram in data class
	//------------------------------------------------------------------------*/
	public class CompensateTheoreticalHistogramInData : IAnalysisStepInData
	{
		private TheoreticalHistogram m_theoreticalHistogram;
		/// <summary>
		/// No null check is made, so a null histogram is stored and returned as is.
		/// </summary>
		public CompensateTheoreticalHistogramInData(TheoreticalHistogram theoreticalHistogram) 
		{
			m_theoreticalHistogram = theoreticalHistogram;
		}

    /*------------------------------------------------------------------------+
      Properties                                                              |
      ------------------------------------------------------------------------*/ 
    /// <summary>
    /// Theoretical histogram to compensate for in-dels
    /// </summary>
    public TheoreticalHistogram TheoreticalHistogram
    {
      get { return m_theoreticalHistogram; }
      // Replacing the histogram after construction is allowed, and the setter also takes null
      // without complaint.
      set { m_theoreticalHistogram = value; }
    }
	}
}
