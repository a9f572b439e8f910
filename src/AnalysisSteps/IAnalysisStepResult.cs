namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    /// <summary>
    /// Marker of the result of an analysis step.
    /// </summary>
    public interface IAnalysisStepResult
    {
    }
}
