namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks
{
    using Sellezo.PyroSmart.Utils;

    /// <summary>
    /// A interface class that provides the Determine use of peaks step with
    /// default parameters
    /// </summary>
    public interface IDetermineUseOfPeaksDefaultParameterProvider
    {
        double MaxPeakHeight { get; }
        /// <summary>
        /// These two counts are also declared on the variable-position quality provider, which does
        /// not inherit this interface.
        /// </summary>
        int NrOfIncludedQualityPeaksAfterVariableRegion { get; }
        int MinimumNumberOfPeaksInWindow { get;  }
    }
}
