/*
 * The root of the library's exceptions. The example's Main filters on this type, so every subclass
 * that reaches Main is printed as an error.
 */
using System;
using System.Runtime.Serialization;

namespace Sellezo.PyroSmart.Exceptions
{
    [Serializable]
    public class PyroSmartException : Exception
    {
        public PyroSmartException() { }

        public PyroSmartException(string message) : base(message) { }

        public PyroSmartException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// This constructor rebuilds the exception from serialized data.
        /// </summary>
        protected PyroSmartException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
