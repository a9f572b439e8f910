using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis
{
    /// <summary>
    /// The filtered pyrogram of a well, provided by the caller.
    /// </summary>
    public interface IFilteredPyrogramProvider
    {
        double NoiseValue { get; }
        double ReagentPeakHeight { get; }
        Histogram BaselineDriftValues { get; }
    }
}
