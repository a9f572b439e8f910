using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A polymorphism whose alleles differ in length ("" being the deleted allele).
    /// </summary>
    [Serializable]
    public class InDel : Polymorphism
    {
        public InDel(params string[] alleles)
            : base(alleles)
        {
        }
    }
}
