using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A piece of a sequence that is the same in all alleles.
    /// </summary>
    [Serializable]
    public class ConservedSequence : SubSequence
    {
        public ConservedSequence(string bases)
        {
            m_alleles.Add(bases);
        }

        public override object Clone()
        {
            return new ConservedSequence(m_alleles[0]);
        }
    }
}
