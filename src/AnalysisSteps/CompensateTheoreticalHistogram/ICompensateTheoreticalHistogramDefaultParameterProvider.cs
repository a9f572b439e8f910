namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram
{
    using System.Collections.Generic;
    using Sellezo.PyroSmart.Utils;
    using Sellezo.PyroSmart.Analysis.Structures;

    /// <summary>
    /// A interface class that provides compensate histograms with
    /// default parameters
    /// </summary>
    public interface ICompensateTheoreticalHistogramDefaultParameterProvider
    {
        double APeakReductionFactor { get; }
        /// <summary>
        /// Held as a list of pairs rather than a dictionary, so given order and any repeated keys
        /// are kept.
        /// </summary>
        List<KeyValuePair<int, double>> CompressionCurves { get; }
    }
}
