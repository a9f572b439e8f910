/*
 * Holds the maximum allowed peak height for the scale and drop-off step. The value is either left
 * at zero by the parameterless constructor or copied once from a default-parameter provider, and
 * the setter can override it afterwards.
 */
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Utils;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff
{
	//------------------------------------------------------------------------+
	// Class	 : ComputeScaleAndDropOffParameters
	// Purpose : Application scoped parameters for the analysis step
	//------------------------------------------------------------------------*/
	public class ComputeScaleAndDropOffParameters : IAnalysisStepParameters
	{
		/// <summary>
		/// Stays 0.0 until set, because neither the field nor the parameterless constructor gives
		/// it a value.
		/// </summary>
		private double m_maxPeakHeight;

		public ComputeScaleAndDropOffParameters()
		{
		}

		/// <summary>
		/// Chains to the empty constructor and then reads the provider; there is no guard, so a
		/// null provider throws at the read.
		/// </summary>
		public ComputeScaleAndDropOffParameters(IComputeScaleAndDropOffDefaultParameterProvider defaultParameters)
			:this()
		{
			// The double is copied here, so later changes to the provider's value do not reach
			// this instance.
			m_maxPeakHeight = defaultParameters.MaxPeakHeight;
		}

		/*------------------------------------------------------------------------+
      Properties
		  ------------------------------------------------------------------------*/	
		/// <summary>
    /// Maximum allowed peak height
    /// </summary>
    public double MaxPeakHeight
    {
      get { return m_maxPeakHeight; }
      set { m_maxPeakHeight = value; }
    }
	}
}
