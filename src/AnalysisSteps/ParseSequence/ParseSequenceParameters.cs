/*
 * Holds one setting, the array of polymorphism indexes to analyze. Neither constructor sets it, so
 * it is null until assigned, and the provider argument is ignored.
 */
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence
{
    public class ParseSequenceParameters : IAnalysisStepParameters
    {
        private int[] m_analyzePolymorphismIndexes;

        public ParseSequenceParameters()
        {
        }
        public ParseSequenceParameters(IParseSequenceDefaultParameterProvider defaultParameters)
        {
        }

        public int[] AnalyzePolymorphismIndexes
        {
            get
            {
                return m_analyzePolymorphismIndexes;
            }
            set
            {
                m_analyzePolymorphismIndexes = value;
            }
        }
    }
}
