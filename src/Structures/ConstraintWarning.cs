using System;
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A constraint result that is an warning.
    /// </summary>
    [Serializable]
    public class ConstraintWarning : ConstraintResult
    {
        public ConstraintWarning(string message, List<SequenceArea> areas)
            : base(message, areas)
        {
        }
    }
}
