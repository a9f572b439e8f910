using System;
using System.Collections.Specialized;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A piece of a sequence: one string per alternative (allele) it stands for.
    /// </summary>
    [Serializable]
    public abstract class SubSequence : ICloneable
    {
        protected StringCollection m_alleles = new StringCollection();

        public StringCollection Alleles
        {
            get { return m_alleles; }
        }

        public abstract object Clone();

        /// <summary>
        /// The bases of the piece in the current representation (a polymorphism: its first allele).
        /// </summary>
        public override string ToString()
        {
            return m_alleles.Count > 0 ? m_alleles[0] : string.Empty;
        }
    }
}
