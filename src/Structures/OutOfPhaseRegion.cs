using System;
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A region during which the alternatives are out of phase or give different peaks: one alternative per
    /// combination of the alleles of the polymorphisms read during it.
    /// </summary>
    [Serializable]
    public abstract class OutOfPhaseRegion : SequenceRegion
    {
        protected OutOfPhaseRegion(int startPosition, string dispensationOrder, Sequence sequence, TheoreticalAlternative[] theoreticalAlternatives)
            : base(startPosition, dispensationOrder, sequence, theoreticalAlternatives)
        {
        }

        /// <summary>
        /// The quality window of the region: of the constant peaks with an ideal intensity above 0 that are allowed,
        /// the first ones after the region, then as many before it as bring the window to its minimum size.
        /// </summary>
        /// <param name="allowedQualityPeaks">Whether each dispensation may be in the window; null allows all.</param>
        /// <param name="nrOfPeaksAfterRegion">The number of peaks taken after the region.</param>
        /// <param name="minimumNrOfPeaksInWindow">The minimum number of peaks in the window.</param>
        /// <returns>The peaks of the window, in dispensation order.</returns>
        public List<SequenceDispensation> GetQualityWindowPeaks(bool[] allowedQualityPeaks, int nrOfPeaksAfterRegion, int minimumNrOfPeaksInWindow)
        {
            List<SequenceDispensation> window = new List<SequenceDispensation>();
            List<SequenceDispensation> peaksAfterRegion = new List<SequenceDispensation>();

            for (int i = GetStartPosition() + Length; i < TheoreticalHistogram.Length && peaksAfterRegion.Count < nrOfPeaksAfterRegion; i++)
            {
                if (IsQualityWindowPeak(TheoreticalHistogram[i], allowedQualityPeaks))
                {
                    peaksAfterRegion.Add(TheoreticalHistogram[i]);
                }
            }

            for (int i = GetStartPosition() - 1; i >= 0 && window.Count + peaksAfterRegion.Count < minimumNrOfPeaksInWindow; i--)
            {
                if (IsQualityWindowPeak(TheoreticalHistogram[i], allowedQualityPeaks))
                {
                    window.Insert(0, TheoreticalHistogram[i]);
                }
            }

            window.AddRange(peaksAfterRegion);
            return window;
        }

        /// <summary>
        /// The quality peaks from the first dispensation to the end of the region.
        /// </summary>
        public List<SequenceDispensation> GetAllQualityPeaksBeforeAndInRegion(bool[] qualityPeaks)
        {
            List<SequenceDispensation> peaks = new List<SequenceDispensation>();
            for (int i = 0; i < GetStartPosition() + Length; i++)
            {
                if (qualityPeaks[i])
                {
                    peaks.Add(TheoreticalHistogram[i]);
                }
            }
            return peaks;
        }

        /// <summary>
        /// The mean scale factor of the dispensations of the region.
        /// </summary>
        public double GetAverageScaleFactor()
        {
            double sum = 0;
            foreach (SequenceDispensation dispensation in this)
            {
                sum += dispensation.GetScaleFactor();
            }
            return sum / Length;
        }

        private static bool IsQualityWindowPeak(SequenceDispensation dispensation, bool[] allowedQualityPeaks)
        {
            return dispensation.IsConstantPeak() && dispensation.GetIdealIntensity() > 0
                && (allowedQualityPeaks == null || allowedQualityPeaks[dispensation.GlobalPosition]);
        }
    }
}
