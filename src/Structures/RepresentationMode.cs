namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// How the bases of a sequence are read.
    /// </summary>
    public enum RepresentationMode
    {
        /// <summary>
        /// Each polymorphism is read through its first allele.
        /// </summary>
        FirstAllele
    }
}
