namespace Sellezo.PyroSmart.Analysis
{
    /// <summary>
    /// Theoretical data of an assay, provided by the caller.
    /// </summary>
    public interface ITheoreticalDataProvider
    {
        string SequenceToAnalyze { get; }
    }
}
