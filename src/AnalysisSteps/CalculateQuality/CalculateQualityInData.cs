using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CalculateQuality
{
    /// <summary>
    /// The measured data of a well that the quality steps check.
    /// </summary>
    public class CalculateQualityInData : IAnalysisStepInData
    {
        private Histogram m_signalValues;
        private int[] m_realPeaks;
        private double m_realPeakLevel;
        private Histogram m_peakWidths;
        private double m_noiseValue;
        private double m_reagentPeakHeight;
        private Histogram m_baselineDriftValues;
        private double m_normAmp;

        #region Constructors

        /// <summary>
        /// Constructor for the CalculateQualityInData class
        /// </summary>
        /// <param name="analysisInData">
        /// The analysis data for the analysis
        /// </param>
        /// <param name="filteredPyrogram">
        /// The filtered pyrogram: noise, substrate peak and baseline
        /// </param>
        /// <param name="peakProperties">
        /// The measured peaks
        /// </param>
        /// <param name="templateScaleFactor">
        /// The template scale factor, the amplitude the baseline drift is measured against
        /// </param>
        public CalculateQualityInData(IRunDataProvider analysisInData, IFilteredPyrogramProvider filteredPyrogram,
            IPeakPropertiesProvider peakProperties, double templateScaleFactor)
        {
            m_signalValues = peakProperties.SignalValues;
            m_realPeaks = peakProperties.RealPeaks;
            m_realPeakLevel = peakProperties.RealPeakLevel;
            m_peakWidths = peakProperties.PeakWidths;
            m_noiseValue = filteredPyrogram.NoiseValue;
            m_reagentPeakHeight = filteredPyrogram.ReagentPeakHeight;
            m_baselineDriftValues = filteredPyrogram.BaselineDriftValues;
            m_normAmp = templateScaleFactor;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// The measured peak heights.
        /// </summary>
        public Histogram SignalValues
        {
            get
            {
                return m_signalValues;
            }
            set
            {
                m_signalValues = value;
            }
        }

        /// <summary>
        /// 1 for a dispensation whose peak is real, else 0.
        /// </summary>
        public int[] RealPeaks
        {
            get
            {
                return m_realPeaks;
            }
            set
            {
                m_realPeaks = value;
            }
        }

        /// <summary>
        /// The peak height from which a peak is real.
        /// </summary>
        public double RealPeakLevel
        {
            get
            {
                return m_realPeakLevel;
            }
            set
            {
                m_realPeakLevel = value;
            }
        }

        /// <summary>
        /// The peak widths, relative to a normal peak.
        /// </summary>
        public Histogram PeakWidths
        {
            get
            {
                return m_peakWidths;
            }
            set
            {
                m_peakWidths = value;
            }
        }

        /// <summary>
        /// The noise of the pyrogram.
        /// </summary>
        public double NoiseValue
        {
            get
            {
                return m_noiseValue;
            }
            set
            {
                m_noiseValue = value;
            }
        }

        /// <summary>
        /// The height of the substrate (reagent) peak.
        /// </summary>
        public double ReagentPeakHeight
        {
            get
            {
                return m_reagentPeakHeight;
            }
            set
            {
                m_reagentPeakHeight = value;
            }
        }

        /// <summary>
        /// The baseline level at each dispensation.
        /// </summary>
        public Histogram BaselineDriftValues
        {
            get
            {
                return m_baselineDriftValues;
            }
            set
            {
                m_baselineDriftValues = value;
            }
        }

        /// <summary>
        /// The norm amplitude (template scale factor) the baseline drift is measured against.
        /// </summary>
        public double NormAmp
        {
            get
            {
                return m_normAmp;
            }
            set
            {
                m_normAmp = value;
            }
        }

        #endregion Properties
    }
}
