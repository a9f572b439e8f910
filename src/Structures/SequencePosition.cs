/*
 * Orders base positions by subsequence index first and by position within it second, and gives
 * equality and a hash code that agree with that order. Equals and the four relational operators
 * all use the private Compare, so one rule decides every comparison; == deals with a null left
 * operand before calling Equals.
 */
using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A base position in a sequence: the index of the subsequence and the position in that subsequence.
    /// (-1, -1) is before the start.
    /// </summary>
    [Serializable]
    public class SequencePosition
    {
        private int m_subSequenceIndex;
        private int m_position;

        public SequencePosition(int subSequenceIndex, int position)
        {
            m_subSequenceIndex = subSequenceIndex;
            m_position = position;
        }

        public int SubSequenceIndex
        {
            get { return m_subSequenceIndex; }
        }

        /// <summary>
        /// The position in the subsequence.
        /// </summary>
        public int Position
        {
            get { return m_position; }
        }

        public override bool Equals(object obj)
        {
            SequencePosition other = obj as SequencePosition;
            // Compares the two fields through Compare, so two distinct instances with the same
            // index and position are equal; null or another type gives false.
            return !ReferenceEquals(other, null) && Compare(this, other) == 0;
        }

        public override int GetHashCode()
        {
            // Multiplying the index by 397 before the XOR keeps (1, 0) and (0, 1) apart, at 397
            // and 1; equal positions always hash alike since Equals uses the same two fields.
            return m_subSequenceIndex * 397 ^ m_position;
        }

        public static bool operator ==(SequencePosition left, SequencePosition right)
        {
            // Two nulls are equal, a null and a non-null are not; testing here keeps Equals from
            // being called on null.
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        public static bool operator !=(SequencePosition left, SequencePosition right)
        {
            return !(left == right);
        }

        public static bool operator <(SequencePosition left, SequencePosition right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >(SequencePosition left, SequencePosition right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator <=(SequencePosition left, SequencePosition right)
        {
            return Compare(left, right) <= 0;
        }

        public static bool operator >=(SequencePosition left, SequencePosition right)
        {
            return Compare(left, right) >= 0;
        }

        /// <summary>
        /// The index decides first: (0, 5) &lt; (1, 0) because 0 &lt; 1, so (-1, -1) sorts before
        /// any non-negative position.
        /// </summary>
        private static int Compare(SequencePosition left, SequencePosition right)
        {
            if (left.m_subSequenceIndex != right.m_subSequenceIndex)
            {
                return left.m_subSequenceIndex.CompareTo(right.m_subSequenceIndex);
            }
            return left.m_position.CompareTo(right.m_position);
        }
    }
}
