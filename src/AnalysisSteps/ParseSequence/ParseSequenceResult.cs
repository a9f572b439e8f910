/*
 * Wraps the Sequence produced by parsing as an analysis step result. It is stored by reference, is
 * not checked for null, and can be replaced through the setter.
 */
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Exceptions;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence
{
    public class ParseSequenceResult : IAnalysisStepResult
    {
        private Sequence m_parsedS2A;

        #region constructor
        public ParseSequenceResult(Sequence parsedS2A)
        {
            this.m_parsedS2A = parsedS2A;
        }

        #endregion

        #region Properties

        public Sequence ParsedS2A
        {
            get
            {
                return this.m_parsedS2A;
            }
            set
            {
                this.m_parsedS2A = value;
            }
        }
        #endregion
    }
}
