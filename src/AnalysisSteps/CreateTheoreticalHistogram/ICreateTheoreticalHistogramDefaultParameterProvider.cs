namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram
{
    /// <summary>
    /// Provides the Create theoretical histogram step with default parameters (it has none).
    /// </summary>
    public interface ICreateTheoreticalHistogramDefaultParameterProvider
    {
    }
}
