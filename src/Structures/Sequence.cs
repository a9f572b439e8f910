using System;
using System.Collections.Generic;
using System.Text;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Exceptions;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A sequence: conserved pieces and polymorphisms, in order. Its bases are read through the first allele
    /// of each polymorphism.
    /// </summary>
    [Serializable]
    public class Sequence : ICloneable
    {
        private const string Bases = "ACGT";

        private List<SubSequence> m_subSequences = new List<SubSequence>();
        private RepresentationMode m_representationMode = RepresentationMode.FirstAllele;

        /// <summary>
        /// Parses a sequence written as bases A, C, G, T with polymorphisms: single bases joined by '/'
        /// (GAC/TTA) or alleles of any length in brackets ([TA/-], '-' being the empty allele).
        /// </summary>
        /// <param name="notation">The sequence text.</param>
        /// <exception cref="AnalysisException">The text holds a bad character, an unclosed bracket or a '/'
        /// with nothing to join.</exception>
        public Sequence(string notation)
        {
            StringBuilder conserved = new StringBuilder();
            List<string> bareAlleles = null;
            int i = 0;
            while (i < notation.Length)
            {
                char c = notation[i];
                if (Bases.IndexOf(c) >= 0)
                {
                    AddBarePolymorphism(ref bareAlleles);
                    conserved.Append(c);
                    i++;
                }
                else if (c == '/')
                {
                    if (i == 0 || Bases.IndexOf(notation[i - 1]) < 0 || i + 1 == notation.Length || Bases.IndexOf(notation[i + 1]) < 0)
                    {
                        throw new AnalysisException(string.Format(ExceptionMessages.SequenceNothingToJoin, i + 1));
                    }
                    if (bareAlleles == null)
                    {
                        conserved.Length--;
                        AddConservedSequence(conserved);
                        bareAlleles = new List<string>();
                        bareAlleles.Add(notation[i - 1].ToString());
                    }
                    bareAlleles.Add(notation[i + 1].ToString());
                    i += 2;
                }
                else if (c == '[')
                {
                    AddBarePolymorphism(ref bareAlleles);
                    AddConservedSequence(conserved);
                    i = ParseBracket(notation, i);
                }
                else
                {
                    throw BadCharacter(c, i);
                }
            }
            AddBarePolymorphism(ref bareAlleles);
            AddConservedSequence(conserved);
        }

        /// <summary>
        /// A sequence of the given pieces (the very objects, not copies).
        /// </summary>
        public Sequence(IEnumerable<SubSequence> subSequences)
        {
            m_subSequences.AddRange(subSequences);
        }

        public List<SubSequence> SubSequences
        {
            get { return m_subSequences; }
        }

        /// <summary>
        /// The number of subsequences.
        /// </summary>
        public int Count
        {
            get { return m_subSequences.Count; }
        }

        /// <summary>
        /// The number of bases.
        /// </summary>
        public int Length
        {
            get { return ToString().Length; }
        }

        /// <summary>
        /// The base at a global index.
        /// </summary>
        public char this[int index]
        {
            get { return ToString()[index]; }
        }

        /// <summary>
        /// The base at a position.
        /// </summary>
        public char this[SequencePosition position]
        {
            get { return m_subSequences[position.SubSequenceIndex].ToString()[position.Position]; }
        }

        /// <summary>
        /// Gets the position of the base after a position, skipping empty subsequences.
        /// </summary>
        /// <param name="position">A position; (-1, -1) is before the start.</param>
        /// <returns>The next position, or null past the end.</returns>
        public SequencePosition GetNextPosition(SequencePosition position)
        {
            int index = position.SubSequenceIndex;
            int positionInSubSequence = position.Position + 1;
            if (index < 0)
            {
                index = 0;
                positionInSubSequence = 0;
            }
            while (index < m_subSequences.Count)
            {
                if (positionInSubSequence < m_subSequences[index].ToString().Length)
                {
                    return new SequencePosition(index, positionInSubSequence);
                }
                index++;
                positionInSubSequence = 0;
            }
            return null;
        }

        /// <summary>
        /// Gets the subsequence at a position.
        /// </summary>
        /// <returns>The subsequence, or null past the end.</returns>
        public SubSequence SubSequence(SequencePosition position)
        {
            if (position.SubSequenceIndex >= m_subSequences.Count)
            {
                return null;
            }
            return m_subSequences[position.SubSequenceIndex];
        }

        /// <summary>
        /// Gets the first base of every non-empty allele of the subsequence after a position.
        /// </summary>
        public char[] GetNextNucleotidesInAllAlleles(SequencePosition position)
        {
            List<char> nucleotides = new List<char>();
            foreach (string allele in m_subSequences[position.SubSequenceIndex + 1].Alleles)
            {
                if (allele.Length > 0)
                {
                    nucleotides.Add(allele[0]);
                }
            }
            return nucleotides.ToArray();
        }

        public void SetRepresentationMode(RepresentationMode representationMode)
        {
            m_representationMode = representationMode;
        }

        /// <summary>
        /// A copy of the sequence with copies of its subsequences.
        /// </summary>
        public object Clone()
        {
            List<SubSequence> subSequences = new List<SubSequence>();
            foreach (SubSequence subSequence in m_subSequences)
            {
                subSequences.Add((SubSequence)subSequence.Clone());
            }
            Sequence clone = new Sequence(subSequences);
            clone.m_representationMode = m_representationMode;
            return clone;
        }

        /// <summary>
        /// All bases of the sequence in the current representation.
        /// </summary>
        public override string ToString()
        {
            StringBuilder bases = new StringBuilder();
            foreach (SubSequence subSequence in m_subSequences)
            {
                bases.Append(subSequence.ToString());
            }
            return bases.ToString();
        }

        private static AnalysisException BadCharacter(char character, int index)
        {
            return new AnalysisException(string.Format(ExceptionMessages.SequenceBadCharacter, character, index + 1));
        }

        private void AddConservedSequence(StringBuilder conserved)
        {
            if (conserved.Length > 0)
            {
                m_subSequences.Add(new ConservedSequence(conserved.ToString()));
                conserved.Length = 0;
            }
        }

        private void AddBarePolymorphism(ref List<string> bareAlleles)
        {
            if (bareAlleles != null)
            {
                m_subSequences.Add(new Polymorphism(bareAlleles.ToArray()));
                bareAlleles = null;
            }
        }

        /// <summary>
        /// Parses a polymorphism in brackets and adds it.
        /// </summary>
        /// <param name="notation">The sequence text.</param>
        /// <param name="start">The index of the '['.</param>
        /// <returns>The index after the ']'.</returns>
        private int ParseBracket(string notation, int start)
        {
            List<string> alleles = new List<string>();
            StringBuilder allele = new StringBuilder();
            bool empty = false;
            bool sameLength = true;
            for (int i = start + 1; i < notation.Length; i++)
            {
                char c = notation[i];
                if (c == '/' || c == ']')
                {
                    if (c == ']' && alleles.Count == 0)
                    {
                        throw BadCharacter(c, i);
                    }
                    if (allele.Length == 0 && !empty)
                    {
                        int slash = c == '/' ? i : i - 1;
                        throw new AnalysisException(string.Format(ExceptionMessages.SequenceNothingToJoin, slash + 1));
                    }
                    sameLength &= alleles.Count == 0 || alleles[0].Length == allele.Length;
                    alleles.Add(allele.ToString());
                    allele.Length = 0;
                    empty = false;
                    if (c == ']')
                    {
                        m_subSequences.Add(sameLength ? new Polymorphism(alleles.ToArray()) : new InDel(alleles.ToArray()));
                        return i + 1;
                    }
                }
                else if (c == '-' && allele.Length == 0 && !empty)
                {
                    empty = true;
                }
                else if (Bases.IndexOf(c) >= 0 && !empty)
                {
                    allele.Append(c);
                }
                else
                {
                    throw BadCharacter(c, i);
                }
            }
            throw new AnalysisException(string.Format(ExceptionMessages.SequenceBracketNotClosed, start + 1));
        }
    }
}
