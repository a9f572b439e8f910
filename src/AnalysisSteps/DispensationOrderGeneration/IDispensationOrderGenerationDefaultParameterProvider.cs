/*
 * Declares get-only integer defaults for the dispensation order generation step; implementers
 * choose every value, and the interface sets no ranges.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration
{
    using Sellezo.PyroSmart.Utils;

    /// <summary>
    /// A interface class that provides the Dispensation order generation step with
    /// default parameters
    /// </summary>
    public interface IDispensationOrderGenerationDefaultParameterProvider
    {
        int ShortestDistanceBetweenBlanks { get; }
        int MinimalNumberOfConstantPeaks { get; }
        int MaximalNumberOfTrailingConstantPeaks { get; }
        int MaxReferencePeakMultiplicity { get; }
        int MinPeakMultiplicityForDoubleDispensation { get; }
        int MaxNrOfOutOfPhaseAlleles { get; }
        int DispensationOrderLengthWarningLimit { get; }
        int LongOutOfPhaseStretchLimit { get; }
        int NrOfUniqueDispensationInLongInDels { get; }
        /// <summary>
        /// Shares its name and type with the variable-position quality provider's member, so one
        /// class can satisfy both interfaces with a single property.
        /// </summary>
        int InDelHomopolymerWarningLimit { get; }
    }
}
