namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    /// <summary>
    /// Base class of the analysis steps; each step has a static Calculate(InData, Parameters).
    /// </summary>
    public abstract class BaseAnalysisStep
    {
    }
}
