using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration
{
    public class DispensationOrderGenerationResult : IAnalysisStepResult
    {
        private string m_dispensationOrder;
        /// <summary>
        /// Starts as an empty list, so the single-argument constructor gives callers a non-null
        /// list to read or add to.
        /// </summary>
        private List<string> m_dispensationGeneretionMessages = new List<string>();


        public DispensationOrderGenerationResult(string dispensationOrder)
        {
            m_dispensationOrder = dispensationOrder;
        }

        public DispensationOrderGenerationResult(string dispensationOrder, List<string> messages)
        {
            m_dispensationOrder = dispensationOrder;
            // Replaces the default empty list with the caller's list as given; passing null leaves
            // the property null.
            m_dispensationGeneretionMessages = messages;
        }


        public string DispensationOrder
        {
            get { return m_dispensationOrder; }
            set { m_dispensationOrder = value; }
        }

        /// <summary>
        /// There is no setter, but the returned list can still be changed, so callers may add
        /// messages to it.
        /// </summary>
        public List<string> DispensationGeneretionMessages
        {
            get { return m_dispensationGeneretionMessages; }
        }
    }
}
