using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis
{
    /// <summary>
    /// Measured peak properties of a well, one value per dispensation, provided by the caller.
    /// </summary>
    public interface IPeakPropertiesProvider
    {
        Histogram SignalValues { get; }
        Histogram SignalToNoiseValues { get; }
        int[] RealPeaks { get; }
        double RealPeakLevel { get; }
        Histogram PeakWidths { get; }
    }
}
