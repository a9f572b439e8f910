using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// An out-of-phase region whose alternatives all have the same peak sum (a SNP).
    /// </summary>
    [Serializable]
    public class ConstantSumRegion : OutOfPhaseRegion
    {
        public ConstantSumRegion(int startPosition, string dispensationOrder, Sequence sequence, TheoreticalAlternative[] theoreticalAlternatives)
            : base(startPosition, dispensationOrder, sequence, theoreticalAlternatives)
        {
        }
    }
}
