namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence
{
    /// <summary>
    /// Provides the Parse sequence step with default parameters (it has none).
    /// </summary>
    public interface IParseSequenceDefaultParameterProvider
    {
    }
}
