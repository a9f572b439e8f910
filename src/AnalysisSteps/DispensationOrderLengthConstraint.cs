using System;
using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Utils;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;


namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
	/// <summary>
	/// Constraint that ensures that the dispensation order is not too long.
	/// </summary>
	[Serializable]
	public class DispensationOrderLengthConstraint
		: IConstraint<TheoreticalHistogram>
	{
        #region Instance Variables (1) 

        int m_maximalDispOrderLength = int.MaxValue;
		#endregion Instance Variables

		
        #region Constructors (1) 

        public DispensationOrderLengthConstraint(int maximalDispOrderLength)
		{
			m_maximalDispOrderLength = maximalDispOrderLength;
		}

        #endregion Constructors 

        #region Methods (1) 


		/// <summary>
		/// Check the maximum length of the dispensation order
		/// </summary>
		/// <param name="theoreticalHistogram">
		/// This contains the complete Dispensation order
		/// </param>
		/// <param name="result">
		/// This holds constraint warning information
		/// </param>
		/// <returns>
		/// TRUE when Dispensation is NOT too long
		/// FALSE when Dispensation is too long
		/// </returns> 
		public bool Validate(TheoreticalHistogram theoreticalHistogram, out ConstraintResult result)
		{
			List<SequenceArea> tooLongAreas = new List<SequenceArea>();
			// The histogram length is the number of dispensations.
			int dispensationLength = theoreticalHistogram.Length;

			// A length equal to the maximum passes.
			if(dispensationLength > m_maximalDispOrderLength)
			{
				// The area starts at the first dispensation past the maximum and covers the
				// excess. Maximum 100 and length 120 give an area at 100 of length 20.
				tooLongAreas.Add(new SequenceArea(m_maximalDispOrderLength, (dispensationLength - m_maximalDispOrderLength)));				
				result = new ConstraintWarning(AnalysisWarningMessages.LongDispOrderWarning + " (" + dispensationLength + " bases).", tooLongAreas);

				return false;
			}

			// No result is given when the order is short enough.
			result = null;
			return true;
		}


        #endregion Methods 

	}
}
