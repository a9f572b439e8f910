/*
 * Bundles the theoretical histogram and the real-peak values from a peak-properties provider as
 * input for the use-of-peaks step. The two-argument constructor rejects null arguments. The
 * parameterless one leaves both fields null, to be filled through the setters before
 * DetermineUseOfPeaksAnalysis.Calculate reads them.
 */
using System;
using Sellezo.PyroSmart.Utils;
using Sellezo.PyroSmart.Analysis;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks
{
	//------------------------------------------------------------------------+
	// Class   : DetermineUseOfPeaksInData
	// Purpose : InData for the DetermineUseOfPeaks
	//------------------------------------------------------------------------*/
	public class DetermineUseOfPeaksInData : IAnalysisStepInData
	{
		private TheoreticalHistogram m_theoreticalHistogram;
		/// <summary>
		/// DetermineUseOfPeaksAnalysis reads this by dispensation index and treats a null array, or
		/// an index past its end, as 1; only a value of 1 lets a dispensation be a scale peak.
		/// </summary>
		private int[] m_realPeaks;

		public DetermineUseOfPeaksInData()
		{
		}

		public DetermineUseOfPeaksInData(TheoreticalHistogram theoreticalHistogram, IPeakPropertiesProvider peakProperties)
		{
			if (theoreticalHistogram == null)
				throw new ArgumentNullException("theoreticalHistogram");
			if (peakProperties == null)
				throw new ArgumentNullException("peakProperties");

			m_theoreticalHistogram = theoreticalHistogram;
			// Only the array reference is taken from the provider, and that array may itself be
			// null.
			m_realPeaks = peakProperties.RealPeaks;
		}

		/*------------------------------------------------------------------------+
		  Properties
		  ------------------------------------------------------------------------*/
		/// <summary>
		/// The theoretical histogram
		/// </summary>
		public TheoreticalHistogram TheoreticalHistogram
		{
			get { return m_theoreticalHistogram; }
			set { m_theoreticalHistogram = value; }
		}

		/// <summary>
		/// The real peaks
		/// </summary>
		public int[] RealPeaks
		{
			get { return m_realPeaks; }
			// The setters do no null checks, unlike the two-argument constructor.
			set { m_realPeaks = value; }
		}
	}
}
