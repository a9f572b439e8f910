/*
 * Checks a theoretical histogram for constant-sum regions longer than a set number of
 * dispensations and reports every such stretch, by start position and length, in a single warning.
 */
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Analysis.Structures;
using System;
using System.Collections.Generic;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    [Serializable]
    public class OutOfPhaseLengthConstraint : IConstraint<TheoreticalHistogram>
    {
        /// <summary>
        /// The initializer is always replaced by the constructor argument.
        /// </summary>
        int m_maxNrOfOutOfPhaseDispensations = int.MaxValue;

        public OutOfPhaseLengthConstraint(int maxNrOfOutOfPhaseDispensations)
        {
            m_maxNrOfOutOfPhaseDispensations = maxNrOfOutOfPhaseDispensations;
        }



        #region IConstraint<TheoreticalHistogram> Members

        public bool Validate(TheoreticalHistogram theoreticalHistogram, out ConstraintResult result)
        {
            List<SequenceArea> longOutOfPhaseStretches = new List<SequenceArea>();

            foreach (SequenceRegion region in theoreticalHistogram.Regions)
            {
                if (region is ConstantSumRegion)
                {
                    // The test is strictly longer: with a limit of 5, a region of 6 dispensations
                    // is reported and a region of 5 is not.
                    if (region.Length > m_maxNrOfOutOfPhaseDispensations)
                    {
                        longOutOfPhaseStretches.Add(new SequenceArea(region.GetDispensationStartPosition(), region.Length));
                    }
                }
            }

            // On failure this returns false with one warning listing all long stretches. On
            // success result is null.
            if (longOutOfPhaseStretches.Count > 0)
            {
                result = new ConstraintWarning(AnalysisWarningMessages.LongOutOfPhaseStretch, longOutOfPhaseStretches);
                return false;
            }
            result = null;
            return true;
        }

        #endregion
    }
}
