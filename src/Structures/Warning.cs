/*
 * Holds an analysis warning whose message, concern and severity are set once by the constructor
 * and only read afterwards.
 */
using System;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.Structures
{
    /// <summary>
    /// A warning given by the analysis.
    /// </summary>
    [Serializable]
    public class Warning
    {
        private string m_message;
        private WarningType m_type;
        private WarningSeverity m_severity;

        public Warning(string message, WarningType type, WarningSeverity severity)
        {
            m_message = message;
            m_type = type;
            m_severity = severity;
        }

        public string Message
        {
            get { return m_message; }
        }

        public WarningType Type
        {
            get { return m_type; }
        }

        public WarningSeverity Severity
        {
            get { return m_severity; }
        }

        /// <summary>
        /// Gives just the message, so the type and severity are left out of the text.
        /// </summary>
        public override string ToString()
        {
            return m_message;
        }
    }
}
