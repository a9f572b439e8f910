using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// Peak values along a dispensation order, one value per dispensation.
    /// </summary>
    [Serializable]
    public class Histogram : ICloneable
    {
        private const double m_tolerance = 1e-9;

        protected double[] m_values;
        protected string m_dispensationOrder;

        public Histogram()
            : this(new double[0], string.Empty)
        {
        }

        public Histogram(double[] values, string dispensationOrder)
        {
            m_values = values;
            m_dispensationOrder = dispensationOrder;
        }

        /// <summary>
        /// The number of dispensations.
        /// </summary>
        public int Length
        {
            get { return m_values.Length; }
        }

        public double this[int index]
        {
            get { return m_values[index]; }
            set { m_values[index] = value; }
        }

        /// <summary>
        /// Whether two peak values are equal (up to rounding).
        /// </summary>
        public static bool AreEqual(double value1, double value2)
        {
            return Math.Abs(value1 - value2) < m_tolerance;
        }

        public char GetDispensation(int index)
        {
            return m_dispensationOrder[index];
        }

        public double GetIntensity(int index)
        {
            return m_values[index];
        }

        public void SetIntensity(int index, double value)
        {
            m_values[index] = value;
        }

        /// <summary>
        /// The histogram of the dispensations start to start + length - 1.
        /// </summary>
        public Histogram GetRange(int start, int length)
        {
            double[] values = new double[length];
            Array.Copy(m_values, start, values, 0, length);
            return new Histogram(values, m_dispensationOrder.Substring(start, length));
        }

        /// <summary>
        /// The sum of the peak values.
        /// </summary>
        public double GetPeakSum()
        {
            double sum = 0;
            foreach (double value in m_values)
            {
                sum += value;
            }
            return sum;
        }

        public virtual object Clone()
        {
            Histogram clone = (Histogram)MemberwiseClone();
            clone.m_values = (double[])m_values.Clone();
            return clone;
        }
    }
}
