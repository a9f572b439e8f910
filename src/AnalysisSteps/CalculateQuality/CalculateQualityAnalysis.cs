using System;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CalculateQuality
{
    /// <summary>
    /// Base class of the quality steps: the quality of a value against check and fail limits, and the
    /// substrate peak, baseline drift and dispensation error checks.
    /// </summary>
    public class CalculateQualityAnalysis : BaseAnalysisStep
    {
        /// <summary>
        /// The quality of a value: FAIL past the fail limit, WARNING past the check limit, else NONE.
        /// Past is above when warnForHighValues is set, else below.
        /// </summary>
        public static Quality GetQuality(double value, double checkLimit, double failLimit, bool warnForHighValues)
        {
            if (warnForHighValues)
            {
                if (value > failLimit)
                {
                    return Quality.FAIL;
                }
                if (value > checkLimit)
                {
                    return Quality.WARNING;
                }
            }
            else
            {
                if (value < failLimit)
                {
                    return Quality.FAIL;
                }
                if (value < checkLimit)
                {
                    return Quality.WARNING;
                }
            }

            return Quality.NONE;
        }

        /// <summary>
        /// Whether the substrate peak is high: it stands out of the noise by the substrate peak signal-to-noise
        /// limit and, relative to the template scale factor, is past the substrate peaks check limit.
        /// </summary>
        protected static bool CalculateInitialSubstratePeakHeight(double templateScaleFactor, double reagentPeakHeight, double noiseValue,
            CalculateQualityParameters parameters)
        {
            if (reagentPeakHeight / noiseValue < parameters.SubstratePeakSNLimit)
            {
                return false;
            }

            return GetQuality(reagentPeakHeight / templateScaleFactor, parameters.SubstratePeaksLimits.Value1,
                parameters.SubstratePeaksLimits.Value2, true) != Quality.NONE;
        }

        /// <summary>
        /// The baseline drift over the dispensations start to end (exclusive): the difference between the highest
        /// and the lowest baseline value, relative to the norm amplitude.
        /// </summary>
        protected static double CalculateOverallBaseLineDriftQuality(double normAmp, Histogram baselineValues, int start, int end)
        {
            double min = baselineValues[start];
            double max = baselineValues[start];
            for (int i = start + 1; i < end; i++)
            {
                min = Math.Min(min, baselineValues[i]);
                max = Math.Max(max, baselineValues[i]);
            }

            return (max - min) / normAmp;
        }

        /// <summary>
        /// The number of possible dispensation errors at each dispensation: one when a peak that every alternative
        /// expects is missing (lower than the missing peak detection limit times its scale factor), two when the
        /// next dispensation of the same nucleotide is also higher than expected by the rest of a single-base peak.
        /// </summary>
        protected static int[] GetDispensationErrorPositions(TheoreticalHistogram theoreticalHistogram, Histogram signalValues,
            CalculateQualityParameters parameters)
        {
            int[] dispErrorPositions = new int[theoreticalHistogram.Length];
            double detectionLimit = parameters.MissingPeaksInCycleDetectionLimit;

            for (int i = 0; i < theoreticalHistogram.Length; i++)
            {
                SequenceDispensation disp = theoreticalHistogram[i];
                if ((disp.GetMinMaxIdealIntensity().Value1 > 0) && (signalValues[i] < detectionLimit * disp.GetScaleFactor()))
                {
                    dispErrorPositions[i] = 1;
                    for (int j = i + 1; j < theoreticalHistogram.Length; j++)
                    {
                        SequenceDispensation nextDisp = theoreticalHistogram[j];
                        if (nextDisp.Dispensation == disp.Dispensation)
                        {
                            if (signalValues[j] - nextDisp.GetCompensatedIntensity() > (1 - detectionLimit) * nextDisp.GetScaleFactor())
                            {
                                dispErrorPositions[i] = 2;
                            }
                            break;
                        }
                    }
                }
            }

            return dispErrorPositions;
        }
    }
}
