using System;
using System.Runtime.Serialization;
using Sellezo.PyroSmart.Exceptions;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.GeneralAnalysisSteps.DispensationOrderGeneration
{
    /// <summary>
    /// Thrown when more alleles are out of phase than a dispensation order can be generated for.
    /// </summary>
	public class ToManyAllelesException : PyroSmartAnalysisException
	{
        #region Constructors (4) 

        public ToManyAllelesException()
            : base()
        {
        }

        public ToManyAllelesException(String message)
            : base(message)
		{
		}

        public ToManyAllelesException(String message, Exception inner)
            : base(message, inner)
		{
		}

        /// <summary>
        /// Serialization constructor: lets the exception be rebuilt from SerializationInfo, so it
        /// can cross serialization boundaries with its message and inner exception.
        /// </summary>
        protected ToManyAllelesException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }

        #endregion Constructors 
	}
}
