using System;
using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.GeneralAnalysisSteps.DispensationOrderGeneration
{
    /// <summary>
    /// The alleles of a sequence while a dispensation order is built for it. An allele splits into one per allele of a
    /// polymorphism as soon as its next unread base lies in that polymorphism.
    /// </summary>
    public class AlleleCombinations : ICloneable
    {
        private List<Allele> m_alleles = new List<Allele>();
        /// <summary>
        /// While this stays int.MaxValue, Compress never throws.
        /// </summary>
        private int m_maxNrOfOutOfPhaseAlleles = int.MaxValue;
        private bool m_isInPhase;
        private SequencePosition m_lastInPhasePosition;
        private string m_regionDispensations = string.Empty;

        /// <summary>
        /// Starts with one allele of the sequence before its first base.
        /// </summary>
        /// <param name="sequence">The sequence to dispensate.</param>
        public AlleleCombinations(Sequence sequence)
        {
            // Position (-1, -1) is before the first base. Resolve splits at once if the first
            // non-empty piece is a polymorphism.
            Resolve(new Allele(new Sequence(sequence.SubSequences), new SequencePosition(-1, -1)), m_alleles);
            m_isInPhase = CheckInPhase();
            m_lastInPhasePosition = GetFurthestAllelePosition();
        }

        private AlleleCombinations()
        {
        }

        /// <summary>
        /// The alleles, the furthest read first after Compress().
        /// </summary>
        public List<Allele> Alleles
        {
            get { return m_alleles; }
        }

        /// <summary>
        /// The largest number of alleles Compress() allows.
        /// </summary>
        public int MaxNrOfOutOfPhaseAlleles
        {
            get { return m_maxNrOfOutOfPhaseAlleles; }
            set { m_maxNrOfOutOfPhaseAlleles = value; }
        }

        /// <summary>
        /// Whether the next unread base of all alleles is the same place of the sequence.
        /// </summary>
        public bool IsInPhase
        {
            get { return m_isInPhase; }
        }

        /// <summary>
        /// The position of the last base read while all alleles were in phase.
        /// </summary>
        public SequencePosition LastInPhasePosition
        {
            get { return m_lastInPhasePosition; }
        }

        /// <summary>
        /// The dispensations since the alleles were last in phase.
        /// </summary>
        public string RegionDispensations
        {
            get { return m_regionDispensations; }
        }

        /// <summary>
        /// Dispensates a nucleotide: every allele incorporates its run of it.
        /// </summary>
        /// <param name="nucleotide">The dispensed nucleotide.</param>
        /// <param name="nrOfIncorporatedAlleles">The largest number of bases an allele incorporated.</param>
        /// <param name="newPhase">Whether the dispensation changed whether the alleles are in phase.</param>
        public void Dispensate(char nucleotide, out int nrOfIncorporatedAlleles, out bool newPhase)
        {
            // Kept to report whether this dispensation changed the phase.
            var wasInPhase = m_isInPhase;
            // A new list is built because one allele can become several while incorporating.
            var alleles = new List<Allele>();
            nrOfIncorporatedAlleles = 0;
            foreach (var allele in m_alleles)
            {
                Incorporate(allele, nucleotide, 0, alleles, ref nrOfIncorporatedAlleles);
            }

            m_alleles = alleles;
            m_isInPhase = CheckInPhase();
            // True for a change either way, into or out of phase.
            newPhase = m_isInPhase != wasInPhase;
            // In phase, the region restarts: the last in-phase position moves up and the collected
            // dispensations are cleared. Out of phase, each dispensation is appended.
            if (m_isInPhase)
            {
                m_lastInPhasePosition = GetFurthestAllelePosition();
                m_regionDispensations = string.Empty;
            }
            else
            {
                m_regionDispensations += nucleotide;
            }
        }

        /// <summary>
        /// Dispensates a nucleotide: every allele incorporates its run of it.
        /// </summary>
        /// <param name="nucleotide">The dispensed nucleotide.</param>
        public void Dispensate(char nucleotide)
        {
            int nrOfIncorporatedAlleles;
            bool newPhase;
            Dispensate(nucleotide, out nrOfIncorporatedAlleles, out newPhase);
        }

        /// <summary>
        /// Merges the alleles that are in phase with the same remaining sequence, keeping the one that read furthest,
        /// and orders the alleles the furthest read first (the generator takes the next base of the allele that read
        /// least, looking only at the alleles not ahead of the first one).
        /// </summary>
        /// <exception cref="ToManyAllelesException">More than MaxNrOfOutOfPhaseAlleles alleles remain.</exception>
        public void Compress()
        {
            var compressed = new List<Allele>();
            foreach (var allele in m_alleles)
            {
                var i = 0;
                // Inserts behind every allele at or ahead of this one. This gives descending
                // positions, with ties in their earlier order.
                while (i < compressed.Count && compressed[i].Position >= allele.Position)
                {
                    i++;
                }

                compressed.Insert(i, allele);
            }

            // Working from the back, an allele is dropped if one before it, read as far or
            // further, has the same remaining sequence. So the furthest-read allele survives.
            for (var i = compressed.Count - 1; i > 0; i--)
            {
                for (var j = 0; j < i; j++)
                {
                    if (HasSameRemainingSequence(compressed[j], compressed[i]))
                    {
                        compressed.RemoveAt(i);
                        break;
                    }
                }
            }

            m_alleles = compressed;
            // The count is checked after compressing, so m_alleles already holds the compressed
            // list when the exception is thrown.
            if (m_alleles.Count > m_maxNrOfOutOfPhaseAlleles)
            {
                throw new ToManyAllelesException();
            }
        }

        /// <summary>
        /// Gets the position of the last base read by the allele that read furthest.
        /// </summary>
        public SequencePosition GetFurthestAllelePosition()
        {
            // Needs at least one allele.
            var furthestPosition = m_alleles[0].Position;
            foreach (var allele in m_alleles)
            {
                if (allele.Position > furthestPosition)
                {
                    furthestPosition = allele.Position;
                }
            }

            return furthestPosition;
        }

        /// <summary>
        /// A copy that dispensates on its own. An allele is never changed, only replaced, so the copy holds the same ones.
        /// </summary>
        public object Clone()
        {
            var clone = new AlleleCombinations();
            // A new list, so dispensating on the clone does not change this list.
            clone.m_alleles = new List<Allele>(m_alleles);
            clone.m_maxNrOfOutOfPhaseAlleles = m_maxNrOfOutOfPhaseAlleles;
            clone.m_isInPhase = m_isInPhase;
            clone.m_lastInPhasePosition = m_lastInPhasePosition;
            clone.m_regionDispensations = m_regionDispensations;
            return clone;
        }

        /// <summary>
        /// Lets an allele incorporate its run of a nucleotide, splitting it at every polymorphism the run reaches.
        /// </summary>
        private static void Incorporate(Allele allele, char nucleotide, int nrOfBases, List<Allele> incorporated, ref int maxNrOfBases)
        {
            // Null at the end of the sequence; then the allele stays where it is.
            var nextPosition = allele.Sequence.GetNextPosition(allele.Position);
            // A run: every matching base is read, resolving before each one, so a run can go on
            // into a polymorphism allele. Example: before AAC, dispensing A reads two bases and
            // sets maxNrOfBases to 2.
            if (nextPosition != null && allele.Sequence[nextPosition] == nucleotide)
            {
                var alleles = new List<Allele>();
                Resolve(new Allele(allele.Sequence, nextPosition), alleles);
                foreach (var nextAllele in alleles)
                {
                    Incorporate(nextAllele, nucleotide, nrOfBases + 1, incorporated, ref maxNrOfBases);
                }
            }
            else
            {
                incorporated.Add(allele);
                maxNrOfBases = Math.Max(maxNrOfBases, nrOfBases);
            }
        }

        /// <summary>
        /// Splits an allele into one per allele of the polymorphism its next unread base lies in (going on through
        /// empty alleles), so that the next unread base of every allele is in a resolved piece.
        /// </summary>
        private static void Resolve(Allele allele, List<Allele> resolved)
        {
            var subSequences = allele.Sequence.SubSequences;
            var position = allele.Position;
            var index = position.SubSequenceIndex;
            // Before the start (index -1) or after the last base of its piece, the next base lies
            // in a following piece. Empty non-polymorphism pieces are skipped.
            if (index < 0 || position.Position + 1 >= subSequences[index].ToString().Length)
            {
                index++;
                while (index < subSequences.Count && !(subSequences[index] is Polymorphism) && subSequences[index].ToString().Length == 0)
                {
                    index++;
                }
            }

            // Each allele string replaces the polymorphism with a conserved piece, and Resolve
            // runs again on that copy. An empty allele string therefore leads on to the next
            // piece, which may be another polymorphism. The position is unchanged.
            if (index < subSequences.Count && subSequences[index] is Polymorphism)
            {
                foreach (string bases in subSequences[index].Alleles)
                {
                    var resolvedSubSequences = new List<SubSequence>(subSequences);
                    resolvedSubSequences[index] = new ConservedSequence(bases);
                    Resolve(new Allele(new Sequence(resolvedSubSequences), position), resolved);
                }
            }
            else
            {
                resolved.Add(allele);
            }
        }

        /// <summary>
        /// The alleles are in phase when their next unread base is the same place. Inside a piece the alleles must also
        /// have read the same bases of it: alleles of a polymorphism that begin alike ([CT/CA]) are out of phase once
        /// they have read their common beginning, so that the generator goes on with the bases where they differ.
        /// </summary>
        private bool CheckInPhase()
        {
            // Every allele is compared against the first allele's next position.
            var nextPosition = m_alleles[0].Sequence.GetNextPosition(m_alleles[0].Position);
            foreach (var allele in m_alleles)
            {
                var alleleNextPosition = allele.Sequence.GetNextPosition(allele.Position);
                if (alleleNextPosition != nextPosition)
                {
                    return false;
                }

                // Position > 0 means the next base is inside a piece, so the alleles must have the
                // same text there. At a piece's first base, none of it has been read yet.
                if (nextPosition != null && nextPosition.Position > 0 && allele.Sequence.SubSequences[nextPosition.SubSequenceIndex].ToString() != m_alleles[0].Sequence.SubSequences[nextPosition.SubSequenceIndex].ToString())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Whether two alleles are in phase with the same remaining sequence (the polymorphisms ahead being the same
        /// objects).
        /// </summary>
        private static bool HasSameRemainingSequence(Allele allele, Allele otherAllele)
        {
            var nextPosition = allele.Sequence.GetNextPosition(allele.Position);
            if (otherAllele.Sequence.GetNextPosition(otherAllele.Position) != nextPosition)
            {
                return false;
            }

            // Both alleles are at the end of the sequence.
            if (nextPosition == null)
            {
                return true;
            }

            // Polymorphisms ahead must be the same objects, since alleles split from one another
            // hold the same unresolved ones. Conserved pieces are compared by text.
            for (var i = nextPosition.SubSequenceIndex; i < allele.Sequence.Count; i++)
            {
                var subSequence = allele.Sequence.SubSequences[i];
                var otherSubSequence = otherAllele.Sequence.SubSequences[i];
                if (subSequence is Polymorphism || otherSubSequence is Polymorphism)
                {
                    if (!ReferenceEquals(subSequence, otherSubSequence))
                    {
                        return false;
                    }
                }
                else
                {
                    // Only the first piece is compared from the next base on; later pieces are
                    // compared whole.
                    var start = i == nextPosition.SubSequenceIndex ? nextPosition.Position : 0;
                    if (subSequence.ToString().Substring(start) != otherSubSequence.ToString().Substring(start))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// One allele: its sequence, with the polymorphisms it has reached resolved to the allele it follows (the
        /// subsequence indexes those of the original sequence), and the position of the last base it read.
        /// </summary>
        public class Allele
        {
            private Sequence m_sequence;
            private SequencePosition m_position;

            public Allele(Sequence sequence, SequencePosition position)
            {
                m_sequence = sequence;
                m_position = position;
            }

            public Sequence Sequence
            {
                get { return m_sequence; }
            }

            /// <summary>
            /// The position of the last base read; (-1, -1) before the start.
            /// </summary>
            public SequencePosition Position
            {
                get { return m_position; }
            }
        }
    }
}
