using System;
using System.Collections.Generic;
using Sellezo.PyroSmart.Utils;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks
{
	//------------------------------------------------------------------------+
	// Class   : DetermineUseOfPeaksAnalysis
	// Purpose : Analysis step determining the use of all peaks
	//------------------------------------------------------------------------*/
	public class DetermineUseOfPeaksAnalysis : BaseAnalysisStep
	{
    public DetermineUseOfPeaksAnalysis()
      : base()
    {
    }

    /// <summary>
    /// Only null arguments are checked. A non-null TheoreticalHistogram is still required:
    /// GetScalePeaks returns an empty array for null, but GetAllQualityPeaks reads its Length. All
    /// three result arrays are indexed by histogram position.
    /// </summary>
    public static DetermineUseOfPeaksResult Calculate(DetermineUseOfPeaksInData inData, DetermineUseOfPeaksParameters parameters)
    { 
      if (inData == null)
				throw new ArgumentNullException("inData" );
			if (parameters == null)
				throw new ArgumentNullException("parameters" );

			bool[] scalePeaks, allQualityPeaks, allPeaksWithinAndBetweenQWins;

			scalePeaks = GetScalePeaks(inData.TheoreticalHistogram, inData.RealPeaks, parameters);
			GetAllQualityPeaks(inData.TheoreticalHistogram, parameters, out allQualityPeaks, out allPeaksWithinAndBetweenQWins);

			return new DetermineUseOfPeaksResult(scalePeaks, allQualityPeaks, allPeaksWithinAndBetweenQWins);
    }

		/// <summary>
		/// Get the quality peaks, including peaks in the quality windows, and all peaks lying between
		/// the two outermost quality peaks in the window (those peaks are not
		/// included in the quality peak positions, but must be included in the quality histogram.
		/// </summary>
		/// <param name="theoreticalHistogram">The theoretical histogram</param>
		/// <param name="parameters">Use of peaks parameters</param>
		/// <param name="allQualityPeaks">Out array with the quality peaks</param>
		/// <param name="allPeaksWithinAndBetweenQWins">Out array indicating if peaks is within the outermost peaks of an QWindow</param>
		protected static void GetAllQualityPeaks(TheoreticalHistogram theoreticalHistogram, DetermineUseOfPeaksParameters parameters,
			out bool[] allQualityPeaks, out bool[] allPeaksWithinAndBetweenQWins)
		{

			// Both arrays are indexed by GlobalPosition, which must lie in 0..Length-1, or the
			// writes below throw IndexOutOfRangeException.
			allQualityPeaks = new bool[theoreticalHistogram.Length];
			allPeaksWithinAndBetweenQWins = new bool[theoreticalHistogram.Length];

			List<SequenceDispensation> windowQualityPeaks;
			foreach (SequenceRegion region in theoreticalHistogram.Regions)
			{
				// Only out-of-phase regions contribute. Positions in other regions stay false in
				// both arrays.
				OutOfPhaseRegion OPRegion = region as OutOfPhaseRegion;
				if (OPRegion != null)
				{
					windowQualityPeaks = OPRegion.GetQualityWindowPeaks(parameters.UserDefinedQualityPeaks, parameters.NrOfIncludedDispensationsAfterVariableRegion, parameters.MinimumNumberOfPeaksInWindow);
					foreach (SequenceDispensation disp in windowQualityPeaks)
					{
						allQualityPeaks[disp.GlobalPosition] = true;
						allPeaksWithinAndBetweenQWins[disp.GlobalPosition] = true;
					}
					// Every dispensation of the region is marked, not only the window peaks. This
					// lets the second array also cover the peaks lying between quality peaks.
					foreach (SequenceDispensation disp in OPRegion)
					{
						allPeaksWithinAndBetweenQWins[disp.GlobalPosition] = true;
					}
				}
			}
		}

    /// <summary>
    /// Returns one flag per histogram position, or an empty array when the histogram is null. A
    /// null or short user array counts as true at the missing positions. For example, with Length 5
    /// and three user flags, positions 3 and 4 are user-allowed.
    /// </summary>
    protected static Boolean[] GetScalePeaks(TheoreticalHistogram theoreticalHistogram,
			int[] realPeaks, DetermineUseOfPeaksParameters parameters)
		{

      Boolean[] scalePeaks = new Boolean[] {};
      if (theoreticalHistogram != null)
			{
				//Determine the length
				int length = theoreticalHistogram.Length;

				List<Boolean> scalePeaksL = new List<Boolean>();
				for (int i = 0; i < length; i++)
				{
					SequenceDispensation disp = theoreticalHistogram[i];

					Boolean userDefinedScalePeak = ((parameters.UserDefinedScalePeaks != null) &&
                    (i < parameters.UserDefinedScalePeaks.Length)) ? parameters.UserDefinedScalePeaks[i] : true;

					// A missing real-peak value defaults to 1, the only value IsScalePeak accepts.
					int realPeak = ((realPeaks != null) && (i < realPeaks.Length))?realPeaks[i]:1;

					scalePeaksL.Add(IsScalePeak(disp, userDefinedScalePeak, realPeak, parameters));
				}
				scalePeaks = new Boolean[scalePeaksL.Count];
				scalePeaksL.CopyTo(scalePeaks);
			}
			return scalePeaks;
		}
		
		/// <summary>
		/// Method which determines if a dispensation can be used as a scale peak.
		/// </summary>
		protected static bool IsScalePeak(SequenceDispensation disp, Boolean userDefinedScalePeak, int realPeak, DetermineUseOfPeaksParameters parameters)
		{
			// Check all conditions.
      if ((disp != null) && (parameters != null))
			{
        // 0 < H <= MaxPeakHeight
				if (disp.IsConstantPeak() && (disp.GetIdealIntensity(0) > 0) &&
            (disp.GetIdealIntensity(0) <= parameters.MaxPeakHeight) && userDefinedScalePeak != false &&
					realPeak == 1)
				{
					return true;
				}
			}
			// A null dispensation, null parameters or any failed condition gives false rather than
			// an exception.
			return false;
		}
	}
}
