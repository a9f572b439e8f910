namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    /// <summary>
    /// Marker of the in data of an analysis step.
    /// </summary>
    public interface IAnalysisStepInData
    {
    }
}
