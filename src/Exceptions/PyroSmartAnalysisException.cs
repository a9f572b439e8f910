/*
 * The middle level of the library's exception chain, between PyroSmartException and
 * AnalysisException. Its constructors only forward their arguments to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Sellezo.PyroSmart.Exceptions
{
    public class PyroSmartAnalysisException : PyroSmartException
    {
        public PyroSmartAnalysisException() { }

        public PyroSmartAnalysisException(string message) : base(message) { }

        public PyroSmartAnalysisException(string message, Exception inner) : base(message, inner) { }

        protected PyroSmartAnalysisException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
