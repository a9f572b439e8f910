/*
 * Checks each variable-sum region of a theoretical histogram and reports every region whose count
 * of non-constant dispensations exceeds a configured maximum, collected into one warning.
 */
using System;
using System.Collections.Generic;

using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
  [Serializable]
  public class InDelOutOfPhaseLengthConstraint : IConstraint<TheoreticalHistogram>
  {
    private int m_maxNrOfVariableDispensations = int.MaxValue;

    public InDelOutOfPhaseLengthConstraint(int maxNrOfVariableDispensations)
    {
      m_maxNrOfVariableDispensations = maxNrOfVariableDispensations;
    }

    public bool Validate(TheoreticalHistogram theoreticalHistogram, out ConstraintResult result)
    {
      List<SequenceArea> longInDelStretches = new List<SequenceArea>();
      int nrOfVariableDispensations;
      // Only VariableSumRegion instances are counted, so other region types never produce a
      // warning; the histogram itself is not null-checked.
      foreach (SequenceRegion region in theoreticalHistogram.Regions)
      {
        if (region is VariableSumRegion)
        {
          nrOfVariableDispensations = 0;
          foreach (SequenceDispensation dis in region)
            if (!dis.IsConstantPeak()) nrOfVariableDispensations++;
          // The test is strictly greater: with a maximum of 3, a region holding 4 non-constant
          // dispensations is flagged and one holding 3 is not.
          if (nrOfVariableDispensations > m_maxNrOfVariableDispensations)
            longInDelStretches.Add(new SequenceArea(region.GetDispensationStartPosition(), region.Length));
        }
      }

      if (longInDelStretches.Count > 0)
      {
        result = new ConstraintWarning(AnalysisWarningMessages.LongInDelOutOfPhaseStretch, longInDelStretches);
        return false;
      }

      // A null result together with true is how callers see that the histogram passed.
      result = null;
      return true;
    }
  }
}
