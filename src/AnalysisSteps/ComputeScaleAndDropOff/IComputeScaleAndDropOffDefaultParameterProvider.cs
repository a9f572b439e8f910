using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff
{
    /// <summary>
    /// A interface class that provides the Compute scale and drop off step with
    /// default parameters
    /// </summary>
    public interface IComputeScaleAndDropOffDefaultParameterProvider
    {
        /// <summary>
        /// Same name and type as the determine-use-of-peaks provider member, so one public property
        /// can implement both.
        /// </summary>
        double MaxPeakHeight { get; }
    }
}
