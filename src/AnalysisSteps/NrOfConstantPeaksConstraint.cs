using System;
using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
  /// <summary>
  /// Constraint that should try to ensure that there are a certain amount of constant dispensations (1-nuceotide multiplicity) in the sequence.
  /// </summary>
  [Serializable]
  public class NrOfConstantPeaksConstraint : IConstraint<TheoreticalHistogram>
  {
    #region Private Fields

    private int m_requiredNrOfConstantPeaks = 0;
    #endregion Private Fields


    /// <summary>
    /// The count is not checked; zero or a negative value lets every histogram pass.
    /// </summary>
    public NrOfConstantPeaksConstraint(int requiredNrOfConstantPeaks)
    {
      m_requiredNrOfConstantPeaks = requiredNrOfConstantPeaks;
    }


    #region IConstraint Members
    /// <summary>
    ///  Validate if a theoretical histogram fulfills at least the minimum required peaks setting.
    /// </summary>
    /// <param name="theoreticalHistogram">The TheoreticalHistogram to evaluate.</param>
    /// <param name="result">The constraint result, only NULL if validation is fine.</param>
    /// <returns>True if the constraint is fufilled.</returns>
    public bool Validate(TheoreticalHistogram theoreticalHistogram, out ConstraintResult result)
    {
      List<SequenceArea> error = new List<SequenceArea>();
      int nrOfConstantPeaks = 0;
      // Counts only constant peaks that are expected to give signal; a constant peak with an ideal
      // intensity of zero or less is left out.
      foreach(SequenceDispensation sd in theoreticalHistogram)
      {
        if (sd.IsConstantPeak() && sd.GetIdealIntensity() > 0)
        {
          nrOfConstantPeaks++;
        }
      }

      // Meeting the requirement exactly passes: 3 counted against 3 required returns true, while 2
      // against 3 returns false with an error result.
      if (nrOfConstantPeaks < m_requiredNrOfConstantPeaks)
      {
        result = new ConstraintError(AnalysisWarningMessages.RefPeaksConstraintError, error);
        return false;
      }
      result = null;
      return true;
    }
    #endregion
  }
}
