/*
 * A narrower AnalysisException. Because it derives from PyroSmartException, the example's Main
 * catches it and reports its message with exit code 1.
 */
using System;
using System.Runtime.Serialization;

namespace Sellezo.PyroSmart.Exceptions
{
    public class InconsistentDataException : AnalysisException
    {
        public InconsistentDataException() { }

        public InconsistentDataException(string message) : base(message) { }

        public InconsistentDataException(string message, Exception inner) : base(message, inner) { }

        protected InconsistentDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
