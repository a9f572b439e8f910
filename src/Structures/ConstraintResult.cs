using System;
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// What a constraint found wrong: a message and the areas it concerns.
    /// </summary>
    [Serializable]
    public abstract class ConstraintResult
    {
        private string m_message;
        private List<SequenceArea> m_areas;

        protected ConstraintResult(string message, List<SequenceArea> areas)
        {
            m_message = message;
            m_areas = areas;
        }

        public string Message
        {
            get { return m_message; }
        }

        public List<SequenceArea> Areas
        {
            get { return m_areas; }
        }
    }
}
