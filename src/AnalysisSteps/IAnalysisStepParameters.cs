namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    /// <summary>
    /// Marker of the parameters of an analysis step.
    /// </summary>
    public interface IAnalysisStepParameters
    {
    }
}
