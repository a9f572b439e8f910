/*
 * Declares the defaults for the variable-position quality step on top of
 * ICalculateQualityDefaultParameterProvider, so an implementer must also supply every member of
 * that base interface. The added members are all get-only: curves, paired limits, stringency
 * factors and levels, and single factors and counts.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality
{
    using System.Collections.Generic;
    using Sellezo.PyroSmart.Utils;
    using Analysis.AnalysisSteps.CalculateQuality;

    /// <summary>
    /// A interface class that provides the Calculate quality step with
    /// default parameters
    /// </summary>
    public interface IVariablePositionCalculateQualityDefaultParameterProvider : ICalculateQualityDefaultParameterProvider
    {
        /// <summary>
        /// Curves are lists of int-keyed double pairs rather than a dictionary, so order is kept,
        /// duplicate keys are allowed, and finding a key means a scan.
        /// </summary>
        List<KeyValuePair<int, double>> LowerPeakErrorToleranceCurves { get; }
        List<KeyValuePair<int, double>> HigherPeakErrorToleranceCurves { get; }
        ValuePair<double, double> PolymorphismSignalToNoiseLimits { get; }
        ValuePair<double, double> PatternDeviationLimits { get; }
        ValuePair<double, double> NormalizationDeviationLimits { get; }
        ValuePair<double, double> TemplateSNDeviationLimits { get; }
        ValuePair<double, double> RluCutoffLimits { get; }
        ValuePair<double, double> PolymorphismSpfLimits { get; }
        double SurroundingSpfInDelFactor { get; }
        ValuePair<double, double> SurroundingSpfLimits { get; }
        double SurroundingScoreInDelFactor { get; }
        ValuePair<double, double> SurroundingScoreLimits { get; }
        ValuePair<double, double> NrOfReferencePeaksLimits { get; }
        ValuePair<double, double> ReferencePeakPatternLimits { get; }
        double NumberOfSpfPercentageForOverallWarning { get; }
        double NumberOfSpfForOverallWarning { get; }
        ValuePair<double, double> QNormLimits { get; }
        ValuePair<double, double> QDropOffLimits { get; }
        List<double> NormalizationStringencyFactors { get; }
        List<double> PatternStringencyFactors { get; }
        StringencyValue PatternDeviationStringencyLevel { get; }
        StringencyValue NormalizationDeviationStringencyLevel { get; }
        /// <summary>
        /// This, APeakReductionFactor, NrOfIncludedQualityPeaksAfterVariableRegion and
        /// MinimumNumberOfPeaksInWindow share name and type with members of other step providers,
        /// so one class can implement all of them with a single property each.
        /// </summary>
        int InDelHomopolymerWarningLimit { get; }
        double APeakReductionFactor { get;}
        int NrOfIncludedQualityPeaksAfterVariableRegion { get; }
        int MinimumNumberOfPeaksInWindow { get; }
    }
}
