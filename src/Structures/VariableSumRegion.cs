using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// An out-of-phase region whose alternatives differ in peak sum (an in-del).
    /// </summary>
    [Serializable]
    public class VariableSumRegion : OutOfPhaseRegion
    {
        public VariableSumRegion(int startPosition, string dispensationOrder, Sequence sequence, TheoreticalAlternative[] theoreticalAlternatives)
            : base(startPosition, dispensationOrder, sequence, theoreticalAlternatives)
        {
        }
    }
}
