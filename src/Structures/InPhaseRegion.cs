using System;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A region during which all alternatives are in phase and give the same peaks: one alternative.
    /// </summary>
    [Serializable]
    public class InPhaseRegion : SequenceRegion
    {
        public InPhaseRegion(int startPosition, string dispensationOrder, Sequence sequence, TheoreticalAlternative[] theoreticalAlternatives)
            : base(startPosition, dispensationOrder, sequence, theoreticalAlternatives)
        {
        }
    }
}
