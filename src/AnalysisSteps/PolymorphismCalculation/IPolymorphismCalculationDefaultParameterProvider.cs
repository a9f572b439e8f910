/*
 * Declares get-only defaults for the polymorphism calculation step, mixing doubles, integers, a
 * flag and curves.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation
{
    using System.Collections.Generic;
    using Sellezo.PyroSmart.Utils;

    /// <summary>
    /// A interface class that provides the peak detection of polymorphism with
    /// default parameters
    /// </summary>
    public interface IPolymorphismCalculationDefaultParameterProvider
    {
        /// <summary>
        /// This and CompressionCurves match the histogram compensation provider's members in name
        /// and type, so a class implementing both serves them from one property each.
        /// </summary>
        double APeakReductionFactor { get; }
        double PolymorphismSignalToNoiseLimit { get; }
        bool UseAlternativeHomopolymerFrequencyCalculation { get; }
        int HomopolymerMultiplicity { get; }
        List<KeyValuePair<int, double>> CompressionCurves { get; }
        int NrOfInsufficientDataDispensations { get; }
        double InsufficientDataWarningPercentage { get; }
        double PeakDetectionLimit { get; }
        double AnalyzableTemplateSNLimit { get; }
    }
}
