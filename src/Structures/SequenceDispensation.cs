using System;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// One dispensation of a theoretical histogram: a view of a region's alternatives at one local position.
    /// </summary>
    [Serializable]
    public class SequenceDispensation
    {
        private SequenceRegion m_region;
        private int m_position;

        /// <param name="region">The region holding the dispensation.</param>
        /// <param name="position">The position of the dispensation in the region.</param>
        public SequenceDispensation(SequenceRegion region, int position)
        {
            m_region = region;
            m_position = position;
        }

        public char Dispensation
        {
            get { return m_region.DispensationOrder[m_position]; }
        }

        /// <summary>
        /// The position of the dispensation in the whole dispensation order.
        /// </summary>
        public int GlobalPosition
        {
            get { return m_region.GetDispensationStartPosition() + m_position; }
        }

        /// <summary>
        /// The ideal peak of an alternative.
        /// </summary>
        public double GetIdealIntensity(int alternative)
        {
            return m_region.TheoreticalAlternatives[alternative][m_position];
        }

        /// <summary>
        /// The ideal peak of the first alternative.
        /// </summary>
        public double GetIdealIntensity()
        {
            return GetIdealIntensity(0);
        }

        /// <summary>
        /// The lowest and the highest ideal peak of the alternatives.
        /// </summary>
        public ValuePair<double, double> GetMinMaxIdealIntensity()
        {
            ValuePair<double, double> minMax = new ValuePair<double, double>(double.MaxValue, double.MinValue);
            foreach (TheoreticalAlternative alternative in m_region.TheoreticalAlternatives)
            {
                minMax.Value1 = Math.Min(minMax.Value1, alternative[m_position]);
                minMax.Value2 = Math.Max(minMax.Value2, alternative[m_position]);
            }
            return minMax;
        }

        /// <summary>
        /// Whether the ideal peak is the same in all alternatives.
        /// </summary>
        public bool IsConstantPeak()
        {
            ValuePair<double, double> minMax = GetMinMaxIdealIntensity();
            return Histogram.AreEqual(minMax.Value1, minMax.Value2);
        }

        /// <summary>
        /// (Ideal peak + non-specific signal subtraction) x compression factor x scale factor, of the first alternative.
        /// </summary>
        public double GetCompensatedIntensity()
        {
            TheoreticalAlternative alternative = m_region.TheoreticalAlternatives[0];
            return (alternative[m_position] + alternative.GetNonSpecificSignalSubstraction(m_position))
                * alternative.GetCompressionFactor(m_position) * alternative.GetScaleFactor(m_position);
        }

        public double GetScaleFactor()
        {
            return m_region.TheoreticalAlternatives[0].GetScaleFactor(m_position);
        }

        /// <summary>
        /// Sets the scale factor of the dispensation in all alternatives.
        /// </summary>
        public void SetScaleFactor(double value)
        {
            foreach (TheoreticalAlternative alternative in m_region.TheoreticalAlternatives)
            {
                alternative.SetScaleFactor(m_position, value);
            }
        }
    }
}
