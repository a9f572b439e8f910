using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A run of dispensations of a theoretical histogram, with the theoretical alternatives of the sequence read
    /// during it. Its alleles are, per alternative, the bases incorporated in the region.
    /// </summary>
    [Serializable]
    public abstract class SequenceRegion : SubSequence, IEnumerable<SequenceDispensation>
    {
        private int m_startPosition;
        private string m_dispensationOrder;
        private Sequence m_sequence;
        private TheoreticalAlternative[] m_theoreticalAlternatives;
        private SequenceRegion m_previous;
        private TheoreticalHistogram m_theoreticalHistogram;

        /// <param name="startPosition">The position of the first dispensation in the whole dispensation order.</param>
        /// <param name="dispensationOrder">The dispensations of the region.</param>
        /// <param name="sequence">The subsequences read during the region.</param>
        /// <param name="theoreticalAlternatives">The ideal histograms of the region, one per alternative.</param>
        protected SequenceRegion(int startPosition, string dispensationOrder, Sequence sequence, TheoreticalAlternative[] theoreticalAlternatives)
        {
            m_startPosition = startPosition;
            m_dispensationOrder = dispensationOrder;
            m_sequence = sequence;
            m_theoreticalAlternatives = theoreticalAlternatives;

            foreach (TheoreticalAlternative alternative in theoreticalAlternatives)
            {
                string bases = string.Empty;
                for (int k = 0; k < alternative.Length; k++)
                {
                    bases += new string(dispensationOrder[k], (int)alternative[k]);
                }
                m_alleles.Add(bases);
            }
        }

        /// <summary>
        /// The number of dispensations.
        /// </summary>
        public int Length
        {
            get { return m_dispensationOrder.Length; }
        }

        public string DispensationOrder
        {
            get { return m_dispensationOrder; }
        }

        public TheoreticalAlternative[] TheoreticalAlternatives
        {
            get { return m_theoreticalAlternatives; }
        }

        /// <summary>
        /// The subsequences read during the region (the very objects of the analyzed sequence).
        /// </summary>
        public Sequence Sequence
        {
            get { return m_sequence; }
        }

        /// <summary>
        /// The region before this one, null for the first.
        /// </summary>
        public SequenceRegion Previous
        {
            get { return m_previous; }
            internal set { m_previous = value; }
        }

        /// <summary>
        /// The histogram holding the region.
        /// </summary>
        internal TheoreticalHistogram TheoreticalHistogram
        {
            get { return m_theoreticalHistogram; }
            set { m_theoreticalHistogram = value; }
        }

        /// <summary>
        /// The dispensation at a position of the region.
        /// </summary>
        public SequenceDispensation this[int position]
        {
            get { return new SequenceDispensation(this, position); }
        }

        /// <summary>
        /// The position of the first dispensation in the whole dispensation order.
        /// </summary>
        public int GetDispensationStartPosition()
        {
            return m_startPosition;
        }

        /// <summary>
        /// The position of the first dispensation in the whole dispensation order.
        /// </summary>
        public int GetStartPosition()
        {
            return m_startPosition;
        }

        /// <summary>
        /// The sum of the ideal peaks of the first alternative.
        /// </summary>
        public double GetPeakSum()
        {
            return m_theoreticalAlternatives[0].GetPeakSum();
        }

        public IEnumerator<SequenceDispensation> GetEnumerator()
        {
            for (int k = 0; k < Length; k++)
            {
                yield return this[k];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A copy with copies of the alternatives, reading the same subsequences; the histogram cloning it links it.
        /// </summary>
        public override object Clone()
        {
            SequenceRegion clone = (SequenceRegion)MemberwiseClone();
            clone.m_alleles = new StringCollection();
            foreach (string allele in m_alleles)
            {
                clone.m_alleles.Add(allele);
            }
            clone.m_theoreticalAlternatives = new TheoreticalAlternative[m_theoreticalAlternatives.Length];
            for (int i = 0; i < m_theoreticalAlternatives.Length; i++)
            {
                clone.m_theoreticalAlternatives[i] = (TheoreticalAlternative)m_theoreticalAlternatives[i].Clone();
            }
            clone.m_previous = null;
            clone.m_theoreticalHistogram = null;
            return clone;
        }
    }
}
