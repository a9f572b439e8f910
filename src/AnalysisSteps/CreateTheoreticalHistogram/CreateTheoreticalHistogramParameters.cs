/*
 * Holds no settings: both constructors leave the object empty, and the default parameter provider
 * passed to the second is ignored.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram
{
    public class CreateTheoreticalHistogramParameters : IAnalysisStepParameters
    {
        public CreateTheoreticalHistogramParameters()
        {
        }

        public CreateTheoreticalHistogramParameters(ICreateTheoreticalHistogramDefaultParameterProvider defaultParameters)
        {
        }
    }
}
