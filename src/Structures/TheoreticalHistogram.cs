using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// The ideal histogram of a sequence with polymorphisms and a dispensation order: the dispensation order cut
    /// into regions, in phase or out of phase, each holding the theoretical alternatives of its dispensations.
    /// </summary>
    [Serializable]
    public class TheoreticalHistogram : IEnumerable<SequenceDispensation>, ICloneable
    {
        private List<SequenceRegion> m_regions = new List<SequenceRegion>();
        private double m_templateScaleFactor = 1;

        public TheoreticalHistogram()
        {
        }

        /// <summary>
        /// Simulates the sequencing of every combination of the alleles of the sequence by the dispensation order.
        /// A dispensation belongs to an out-of-phase region when the combinations give different peaks, or are out
        /// of phase before or after it; the runs of such dispensations are the out-of-phase regions, the runs between
        /// them in-phase regions.
        /// </summary>
        public TheoreticalHistogram(Sequence sequence, string dispensationOrder)
        {
            List<SubSequence> subSequences = sequence.SubSequences;
            List<int[]> combinations = GetCombinations(subSequences);
            int nrOfDispensations = dispensationOrder.Length;

            // Per combination: the peaks, and the next unread base (subsequence index, offset) before each dispensation and after the last
            double[,] peaks = new double[combinations.Count, nrOfDispensations];
            int[,] subSequenceIndexes = new int[combinations.Count, nrOfDispensations + 1];
            int[,] offsets = new int[combinations.Count, nrOfDispensations + 1];

            for (int c = 0; c < combinations.Count; c++)
            {
                int subSequenceIndex = 0;
                int offset = 0;
                SkipReadSubSequences(subSequences, combinations[c], ref subSequenceIndex, ref offset);
                subSequenceIndexes[c, 0] = subSequenceIndex;
                offsets[c, 0] = offset;

                for (int i = 0; i < nrOfDispensations; i++)
                {
                    while (subSequenceIndex < subSequences.Count && subSequences[subSequenceIndex].Alleles[combinations[c][subSequenceIndex]][offset] == dispensationOrder[i])
                    {
                        peaks[c, i]++;
                        offset++;
                        SkipReadSubSequences(subSequences, combinations[c], ref subSequenceIndex, ref offset);
                    }
                    subSequenceIndexes[c, i + 1] = subSequenceIndex;
                    offsets[c, i + 1] = offset;
                }
            }

            bool[] outOfPhase = new bool[nrOfDispensations];
            for (int i = 0; i < nrOfDispensations; i++)
            {
                for (int c = 1; c < combinations.Count; c++)
                {
                    outOfPhase[i] |= peaks[c, i] != peaks[0, i]
                        || subSequenceIndexes[c, i] != subSequenceIndexes[0, i] || offsets[c, i] != offsets[0, i]
                        || subSequenceIndexes[c, i + 1] != subSequenceIndexes[0, i + 1] || offsets[c, i + 1] != offsets[0, i + 1];
                }
            }

            int start = 0;
            for (int i = 1; i <= nrOfDispensations; i++)
            {
                if (i == nrOfDispensations || outOfPhase[i] != outOfPhase[start])
                {
                    AddRegion(CreateRegion(subSequences, combinations, dispensationOrder, start, i, outOfPhase[start], peaks, subSequenceIndexes, offsets));
                    start = i;
                }
            }
        }

        /// <summary>
        /// The number of dispensations.
        /// </summary>
        public int Length
        {
            get
            {
                int length = 0;
                foreach (SequenceRegion region in m_regions)
                {
                    length += region.Length;
                }
                return length;
            }
        }

        /// <summary>
        /// The dispensation at a position of the dispensation order.
        /// </summary>
        public SequenceDispensation this[int index]
        {
            get
            {
                foreach (SequenceRegion region in m_regions)
                {
                    if (index < region.GetDispensationStartPosition() + region.Length)
                    {
                        return region[index - region.GetDispensationStartPosition()];
                    }
                }
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// The regions, in dispensation order.
        /// </summary>
        public List<SequenceRegion> Regions
        {
            get { return m_regions; }
        }

        /// <summary>
        /// The template scale factor, set by ComputeScaleAndDropOff.
        /// </summary>
        public double TemplateScaleFactor
        {
            get { return m_templateScaleFactor; }
            set { m_templateScaleFactor = value; }
        }

        public string GetDispensationOrder()
        {
            StringBuilder dispensationOrder = new StringBuilder();
            foreach (SequenceRegion region in m_regions)
            {
                dispensationOrder.Append(region.DispensationOrder);
            }
            return dispensationOrder.ToString();
        }

        public IEnumerator<SequenceDispensation> GetEnumerator()
        {
            foreach (SequenceRegion region in m_regions)
            {
                foreach (SequenceDispensation dispensation in region)
                {
                    yield return dispensation;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A copy with copies of the regions and their alternatives.
        /// </summary>
        public object Clone()
        {
            TheoreticalHistogram clone = new TheoreticalHistogram();
            foreach (SequenceRegion region in m_regions)
            {
                clone.AddRegion((SequenceRegion)region.Clone());
            }
            clone.m_templateScaleFactor = m_templateScaleFactor;
            return clone;
        }

        private void AddRegion(SequenceRegion region)
        {
            region.Previous = m_regions.Count > 0 ? m_regions[m_regions.Count - 1] : null;
            region.TheoreticalHistogram = this;
            m_regions.Add(region);
        }

        /// <summary>
        /// Every combination of alleles: per subsequence the index of its allele, the first alleles first.
        /// </summary>
        private static List<int[]> GetCombinations(List<SubSequence> subSequences)
        {
            List<int[]> combinations = new List<int[]>();
            combinations.Add(new int[subSequences.Count]);
            for (int j = 0; j < subSequences.Count; j++)
            {
                List<int[]> extended = new List<int[]>();
                foreach (int[] combination in combinations)
                {
                    for (int allele = 0; allele < subSequences[j].Alleles.Count; allele++)
                    {
                        int[] copy = (int[])combination.Clone();
                        copy[j] = allele;
                        extended.Add(copy);
                    }
                }
                combinations = extended;
            }
            return combinations;
        }

        /// <summary>
        /// Moves a position past empty or fully read subsequences.
        /// </summary>
        private static void SkipReadSubSequences(List<SubSequence> subSequences, int[] combination, ref int subSequenceIndex, ref int offset)
        {
            while (subSequenceIndex < subSequences.Count && offset >= subSequences[subSequenceIndex].Alleles[combination[subSequenceIndex]].Length)
            {
                subSequenceIndex++;
                offset = 0;
            }
        }

        /// <summary>
        /// The region of the dispensations start to end - 1: it reads the subsequences that some combination reads
        /// from or passes; an out-of-phase region has one alternative per combination of the alleles of the
        /// polymorphisms among them, an in-phase region the alternative of the first combination.
        /// </summary>
        private static SequenceRegion CreateRegion(List<SubSequence> subSequences, List<int[]> combinations, string dispensationOrder, int start, int end,
            bool outOfPhase, double[,] peaks, int[,] subSequenceIndexes, int[,] offsets)
        {
            string regionDispensationOrder = dispensationOrder.Substring(start, end - start);
            int first = int.MaxValue;
            int last = 0;
            for (int c = 0; c < combinations.Count; c++)
            {
                first = Math.Min(first, subSequenceIndexes[c, start]);
                last = Math.Max(last, offsets[c, end] > 0 ? subSequenceIndexes[c, end] + 1 : subSequenceIndexes[c, end]);
            }

            List<TheoreticalAlternative> alternatives = new List<TheoreticalAlternative>();
            List<string> alleleChoices = new List<string>();
            for (int c = 0; c < (outOfPhase ? combinations.Count : 1); c++)
            {
                string alleleChoice = string.Empty;
                string variablePositions = string.Empty;
                for (int j = first; j < last; j++)
                {
                    if (subSequences[j] is Polymorphism)
                    {
                        alleleChoice += combinations[c][j] + ",";
                        variablePositions += subSequences[j].Alleles[combinations[c][j]];
                    }
                }

                if (!alleleChoices.Contains(alleleChoice))
                {
                    StringBuilder incorporatedBases = new StringBuilder();
                    for (int i = start; i < end; i++)
                    {
                        incorporatedBases.Append(dispensationOrder[i], (int)peaks[c, i]);
                    }
                    TheoreticalAlternative alternative = new TheoreticalAlternative(regionDispensationOrder, incorporatedBases.ToString());
                    alternative.VariablePositions = variablePositions;
                    alleleChoices.Add(alleleChoice);
                    alternatives.Add(alternative);
                }
            }

            Sequence regionSequence = new Sequence(subSequences.GetRange(first, last - first));
            if (!outOfPhase)
            {
                return new InPhaseRegion(start, regionDispensationOrder, regionSequence, alternatives.ToArray());
            }

            foreach (TheoreticalAlternative alternative in alternatives)
            {
                if (!Histogram.AreEqual(alternative.GetPeakSum(), alternatives[0].GetPeakSum()))
                {
                    return new VariableSumRegion(start, regionDispensationOrder, regionSequence, alternatives.ToArray());
                }
            }
            return new ConstantSumRegion(start, regionDispensationOrder, regionSequence, alternatives.ToArray());
        }
    }
}
