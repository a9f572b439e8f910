using System;
using System.Collections.Specialized;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A piece of a sequence with several alleles.
    /// </summary>
    [Serializable]
    public class Polymorphism : SubSequence
    {
        private bool m_analyze = true;
        private PolymorphismAnalysisResult m_analysisResult;

        public Polymorphism(params string[] alleles)
        {
            m_alleles.AddRange(alleles);
        }

        /// <summary>
        /// Whether the polymorphism is to be analyzed.
        /// </summary>
        public bool Analyze
        {
            get { return m_analyze; }
            set { m_analyze = value; }
        }

        /// <summary>
        /// The result of the analysis, null until the polymorphism has been calculated.
        /// </summary>
        public PolymorphismAnalysisResult AnalysisResult
        {
            get { return m_analysisResult; }
            set { m_analysisResult = value; }
        }

        public override object Clone()
        {
            Polymorphism clone = (Polymorphism)MemberwiseClone();
            clone.m_alleles = new StringCollection();
            foreach (string allele in m_alleles)
            {
                clone.m_alleles.Add(allele);
            }
            return clone;
        }
    }
}
