/*
 * An analysis error type that derives from PyroSmartAnalysisException. Each of its constructors
 * passes the message, the inner exception or the serialization data unchanged to its base.
 */
using System;
using System.Runtime.Serialization;

namespace Sellezo.PyroSmart.Exceptions
{
    public class AnalysisException : PyroSmartAnalysisException
    {
        public AnalysisException() { }

        public AnalysisException(string message) : base(message) { }

        public AnalysisException(string message, Exception inner) : base(message, inner) { }

        protected AnalysisException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
