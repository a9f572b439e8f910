using System;
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// The ideal histogram of one concrete sequence (every polymorphism resolved to one allele), with per dispensation
    /// a compression factor, a non-specific signal subtraction and a scale factor.
    /// </summary>
    [Serializable]
    public class TheoreticalAlternative : Histogram
    {
        private double[] m_compressionFactors;
        private double[] m_nonSpecificSignalSubstractions;
        private double[] m_scaleFactors;
        private string m_variablePositions = string.Empty;

        /// <summary>
        /// The histogram of dispensing the order onto the sequence: each dispensed nucleotide incorporates the whole
        /// run of it at the next unread base (peak = run length, 0 when the next base is another).
        /// </summary>
        public TheoreticalAlternative(string dispensationOrder, string sequence)
            : base(new double[dispensationOrder.Length], dispensationOrder)
        {
            int position = 0;
            for (int i = 0; i < dispensationOrder.Length; i++)
            {
                while (position < sequence.Length && sequence[position] == dispensationOrder[i])
                {
                    m_values[i]++;
                    position++;
                }
            }

            m_compressionFactors = new double[Length];
            m_nonSpecificSignalSubstractions = new double[Length];
            m_scaleFactors = new double[Length];
            for (int i = 0; i < Length; i++)
            {
                m_compressionFactors[i] = 1;
                m_scaleFactors[i] = 1;
            }
        }

        /// <summary>
        /// The sum of the peaks of each dispensed nucleotide.
        /// </summary>
        public Dictionary<char, double> NucleotideSums
        {
            get
            {
                Dictionary<char, double> sums = new Dictionary<char, double>();
                for (int i = 0; i < Length; i++)
                {
                    char dispensation = GetDispensation(i);
                    sums[dispensation] = (sums.ContainsKey(dispensation) ? sums[dispensation] : 0) + m_values[i];
                }
                return sums;
            }
        }

        /// <summary>
        /// The alleles of the polymorphisms this alternative stands for, concatenated.
        /// </summary>
        public string VariablePositions
        {
            get { return m_variablePositions; }
            set { m_variablePositions = value; }
        }

        public double GetCompressionFactor(int index)
        {
            return m_compressionFactors[index];
        }

        public void SetCompressionFactor(int index, double value)
        {
            m_compressionFactors[index] = value;
        }

        public double GetNonSpecificSignalSubstraction(int index)
        {
            return m_nonSpecificSignalSubstractions[index];
        }

        public void SetNonSpecificSignalSubstraction(int index, double value)
        {
            m_nonSpecificSignalSubstractions[index] = value;
        }

        public double GetScaleFactor(int index)
        {
            return m_scaleFactors[index];
        }

        public void SetScaleFactor(int index, double value)
        {
            m_scaleFactors[index] = value;
        }

        public override object Clone()
        {
            TheoreticalAlternative clone = (TheoreticalAlternative)base.Clone();
            clone.m_compressionFactors = (double[])m_compressionFactors.Clone();
            clone.m_nonSpecificSignalSubstractions = (double[])m_nonSpecificSignalSubstractions.Clone();
            clone.m_scaleFactors = (double[])m_scaleFactors.Clone();
            return clone;
        }
    }
}
