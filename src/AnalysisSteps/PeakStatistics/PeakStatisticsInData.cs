/*
 * Gathers the inputs of the peak statistics step: the theoretical histogram and total quality
 * passed in directly, plus signal values, signal-to-noise values and real peaks copied at
 * construction from a peak properties provider. Every field can later be reassigned through its
 * property.
 */
using System;
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PeakStatistics
{
	public class PeakStatisticsInData : IAnalysisStepInData
	{
        #region Instance Fields (5) 

        private TheoreticalHistogram m_idealTheoreticalHistogram;
        private int[] m_realPeaks;
        private Histogram m_signalToNoiseValues;
        private Histogram m_signalValues;
        private Sellezo.PyroSmart.Utils.Quality m_totalQuality;
        #endregion Instance Fields 

        #region Constructors (1) 

        public PeakStatisticsInData(TheoreticalHistogram theoreticalHistogram, 
									Sellezo.PyroSmart.Utils.Quality totalQuality,
									IPeakPropertiesProvider peakProperties)
        {
			// The provider is dereferenced for three properties below, so it must be non-null;
			// theoreticalHistogram and totalQuality are stored unchecked.
			if (peakProperties == null) throw new ArgumentNullException("peakProperties");
			m_idealTheoreticalHistogram = theoreticalHistogram;

			// These reads happen once, so values later assigned on the provider are not reflected
			// here.
			m_signalValues = peakProperties.SignalValues;
			m_signalToNoiseValues = peakProperties.SignalToNoiseValues;

			m_realPeaks = peakProperties.RealPeaks;
			m_totalQuality = totalQuality;
        }

        #endregion Constructors 

        #region Properties (5) 

		/**
		* Ideal theoretical histogram
		*/
		public TheoreticalHistogram IdealTheoreticalHistogram
		{
			get { return m_idealTheoreticalHistogram; }
			set { m_idealTheoreticalHistogram = value; }
		}

		/**
		 * Signal values of the experimental peaks.
		 */
		public Histogram SignalValues
		{
			get { return m_signalValues; }
			set { m_signalValues = value; }
		}

		public Histogram SignalToNoiseValues
		{
			get { return m_signalToNoiseValues; }
			set { m_signalToNoiseValues = value; }
		}

		
        
        /// <summary>
		/// An array of integers representing real peaks, qpeaks that are not in fPhase before
		/// this peak and in fPhase after o this peak.
		/// </summary>
		public int[] RealPeaks
		{
			// The stored array itself is returned, so changing its elements changes this object's
			// data.
			get { return m_realPeaks; }
			set { m_realPeaks = value; }
		}

		public Sellezo.PyroSmart.Utils.Quality TotalQuality
		{
			get { return m_totalQuality; }
			set { m_totalQuality = value; }
		}
        #endregion Properties 
	}
}
