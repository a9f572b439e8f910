/*
 * Exception for dispensation order errors, deriving from PyroSmartAnalysisException so handlers
 * for that base type also catch it. All four constructors forward unchanged to the base, including
 * the protected one used in deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Sellezo.PyroSmart.Exceptions
{	
	public class DispensationOrderException : PyroSmartAnalysisException
	{
        #region Constructors (4) 

        public DispensationOrderException ()
            : base()
        {
        }

        public DispensationOrderException(String message)
            : base(message)
		{
		}

        public DispensationOrderException(String message, Exception inner)
            : base(message, inner)
		{
		}

        protected DispensationOrderException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        #endregion Constructors 
	}
}
