using System;
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A constraint result that is an error.
    /// </summary>
    [Serializable]
    public class ConstraintError : ConstraintResult
    {
        public ConstraintError(string message, List<SequenceArea> areas)
            : base(message, areas)
        {
        }
    }
}
