/*
 * Wraps the theoretical histogram produced by the polymorphism calculation as that step's result
 * object. The histogram is set only through the constructor, because the property has a getter and
 * no setter.
 */
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation
{
	//------------------------------------------------------------------------+
	// Class   : PolymorphismCalculationResult
	// Purpose : Result of the PolymorphismCalculation method.
	//------------------------------------------------------------------------*/
	public class PolymorphismCalculationResult : IAnalysisStepResult
	{
		/// <summary>
		/// Has no access modifier, so it is private by the C# default.
		/// </summary>
		TheoreticalHistogram m_theoreticalHistogram;

    /// <summary>
    /// Accepts null without a check, in which case the property returns null.
    /// </summary>
    public PolymorphismCalculationResult(TheoreticalHistogram theoreticalHistogram)
    {
			m_theoreticalHistogram = theoreticalHistogram;
    }

    /*------------------------------------------------------------------------+
      Properties                                                              |
      ------------------------------------------------------------------------*/ 
    /// <summary>
    /// Theoretical histogram to be updated.
    /// </summary>
    public TheoreticalHistogram TheoreticalHistogram
    {
      get { return m_theoreticalHistogram; }
    }
	}
}
