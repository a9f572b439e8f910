/*
 * Holds the settings for compensating a theoretical histogram: an adjustment factor for A
 * dispensations, a piecewise-linear compression curve, and an optional per-dispensation array of
 * nonspecific signal values. Compress maps a multiplicity through the curve by linear
 * interpolation between consecutive points. CompensateHistogram divides that result by the
 * multiplicity to get each compression factor, while PolymorphismCalculationAnalysis applies
 * Compress directly to alternative intensities. The curve comes from the default parameter
 * provider when it gives one, and from a built-in table otherwise.
 */
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram
{
    public class CompensateTheoreticalHistogramParameters : IAnalysisStepParameters
    {
        private double m_aPeakAdjustmentFactor;
        private List<KeyValuePair<int, double>> m_compressionCurves;
        /// <summary>
        /// Null until set. CompensateHistogram then uses zeros, one per dispensation.
        /// </summary>
        private double[] m_nonspecificSignalSubtraction;


        public CompensateTheoreticalHistogramParameters(ICompensateTheoreticalHistogramDefaultParameterProvider defaultParameters)
        {
            // Without a provider the A factor keeps its default of 0 until the setter assigns one.
            if (defaultParameters != null)
            {
                m_aPeakAdjustmentFactor = defaultParameters.APeakReductionFactor;
            }
            FillCompressionCurves(defaultParameters != null ? defaultParameters.CompressionCurves : null);
        }

        private void FillCompressionCurves(List<KeyValuePair<int, double>> defaultValues)
        {
            if (defaultValues != null)
            {
                // The provider's list is kept by reference, so CompressionCurves returns that same
                // list and a change made through either side is seen by both.
                m_compressionCurves = defaultValues;
            }
            else
            {
                m_compressionCurves = new List<KeyValuePair<int, double>>();

                m_compressionCurves.Add(new KeyValuePair<int, double>(0, 0));
                m_compressionCurves.Add(new KeyValuePair<int, double>(1, 1));
                m_compressionCurves.Add(new KeyValuePair<int, double>(2, 1.93));
                m_compressionCurves.Add(new KeyValuePair<int, double>(3, 2.79));
                m_compressionCurves.Add(new KeyValuePair<int, double>(4, 3.58));
                m_compressionCurves.Add(new KeyValuePair<int, double>(5, 4.3));
                m_compressionCurves.Add(new KeyValuePair<int, double>(1000, 860));
            }
        }

        public double Compress(double multiplicity)
        {
            // Each step of the loop tests one segment between consecutive points, so the keys must
            // ascend for the search to find the right one.
            for (int i = 0; i < m_compressionCurves.Count - 1; i++)
            {
                // The first pair whose closed range holds the value wins. For example, 2.5 lies
                // between (2, 1.93) and (3, 2.79) and gives 1.93 + 0.5 × 0.86 = 2.36. Values above
                // the last key, or below the first, fall through to the proportional formula after
                // the loop.
                if (multiplicity >= m_compressionCurves[i].Key && multiplicity <= m_compressionCurves[i + 1].Key)
                {
                    return m_compressionCurves[i].Value + ((multiplicity - m_compressionCurves[i].Key) / (m_compressionCurves[i + 1].Key - m_compressionCurves[i].Key)) * (m_compressionCurves[i + 1].Value - m_compressionCurves[i].Value);
                }
            }

            // When not within a range linear adjust the compression form the last value
            return (multiplicity * m_compressionCurves[m_compressionCurves.Count - 1].Value) / m_compressionCurves[m_compressionCurves.Count - 1].Key;
        }

        public double APeakAdjustmentFactor
        {
            get
            {
                return m_aPeakAdjustmentFactor;
            }
            set
            {
                m_aPeakAdjustmentFactor = value;
            }
        }

        public List<KeyValuePair<int, double>> CompressionCurves
        {
            get
            {
                return m_compressionCurves;
            }
        }

        public double[] NonspecificSignalSubtraction
        {
            get
            {
                return m_nonspecificSignalSubtraction;
            }
            set
            {
                m_nonspecificSignalSubtraction = value;
            }
        }
    }
}
