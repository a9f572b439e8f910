/*
 * Supplies the default settings of the quality steps. CalculateQualityParameters copies only the
 * detection limit, the substrate peak signal-to-noise limit, the substrate peak limits and the RLU
 * cutoff limits when it is constructed.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CalculateQuality
{
    using Sellezo.PyroSmart.Utils;

    /// <summary>
    /// A interface class that provides the quality steps with
    /// default parameters
    /// </summary>
    public interface ICalculateQualityDefaultParameterProvider
    {
        double MissingPeaksInCycleDetectionLimit { get; }
        double SubstratePeakSNLimit { get; }
        /// <summary>
        /// GetQuality reads this pair as the check limit (Value1) and then the fail limit (Value2),
        /// with higher values counting as worse.
        /// </summary>
        ValuePair<double, double> SubstratePeaksLimits { get; }
        ValuePair<double, double> MeanPeakWidthLimits { get; }
        ValuePair<double, double> DispensationErrorLimits { get; }
        ValuePair<double, double> MissingPeaksInCycleLimits { get; }
        ValuePair<double, double> OverallBaselineDriftLimits { get; }
        ValuePair<double, double> RluCutoffLimits { get; }
        bool IgnoreHighPreSequencingSignal { get; }
        bool SaveIgnoredWarnings { get; }
        bool IgnoreLowSignalToNoiseRatio { get; }
        bool IgnoreInitialBaselineDrift { get; }
        bool IgnorePossibleDispensationErrors { get; }
        bool IgnoreWidePeaks { get; }
    }
}
