/*
 * A distinct subclass of the analysis exception that adds no members, so callers can catch it
 * separately. Every constructor forwards to the base, and the protected one serves
 * deserialization.
 */
using System;
using System.Runtime.Serialization;
using Sellezo.PyroSmart.Exceptions;

namespace Sellezo.PyroSmart.Exceptions
{
    public class QualityException : PyroSmartAnalysisException
    {
        public QualityException() { }

        public QualityException(string message) : base(message) { }

        public QualityException(string message, Exception inner) : base(message, inner) { }

        protected QualityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
