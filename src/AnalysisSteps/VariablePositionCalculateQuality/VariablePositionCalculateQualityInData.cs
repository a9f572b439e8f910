/*
 * Gathers the inputs for quality calculation at variable positions. Run data, the filtered
 * pyrogram and peak properties go to the CalculateQualityInData base together with the histogram's
 * template scale factor. The analyzed histogram and the three peak masks from
 * DetermineUseOfPeaksResult are kept in fields, as are the regression quality and drop-off values
 * from ComputeScaleAndDropOffResult. ReferencePeaks and ConstantPeaks are derived from those
 * fields on every read, so they follow later setter changes. Both return null rather than throw
 * when an input is missing or the lengths differ.
 */
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CalculateQuality;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.Structures;
using System;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality
{
    public class VariablePositionCalculateQualityInData : CalculateQualityInData
    {
        private TheoreticalHistogram m_analyzedTheoreticalHistogram;
        private bool[] m_qualityPeaks;
        private bool[] m_scalePeaks;
        private bool[] m_allPeaksWithinAndBetweenQWins;
        private double m_qualityOfRegression;
        private double m_marginalDropOffDecrease;

        #region Constructors

        /// <summary>
        /// Constructor for the VariablePositionCalculateQualityInData class
        /// </summary>
        /// <param name="analysisInData">
        /// The analysis data for the analysis
        /// </param>
        /// <param name="filteredPyrogram">
        /// The unshifted, unfiltered pyrogram
        /// </param>
        /// <param name="analyzedTheoreticalHistogram">
        /// The Theoretical Histogram that is to be analyzed
        /// </param>
        /// <param name="computeScaleAndDropOffResult">
        /// The result of the analysis step ComputeScaleAndDropOff
        /// </param>
        /// <param name="determineUseOfPeaksResult">
        /// The result of the analysis step DetermineUseOfPeaks
        /// </param>
        public VariablePositionCalculateQualityInData(IRunDataProvider analysisInData, TheoreticalHistogram analyzedTheoreticalHistogram, IFilteredPyrogramProvider filteredPyrogram,
            IPeakPropertiesProvider peakProperties, ComputeScaleAndDropOffResult computeScaleAndDropOffResult, DetermineUseOfPeaksResult determineUseOfPeaksResult)
            : base(analysisInData, filteredPyrogram, peakProperties, analyzedTheoreticalHistogram == null ? 0 : analyzedTheoreticalHistogram.TemplateScaleFactor)
        {

            // The base constructor has already run when this check is reached, receiving 0 as the
            // scale factor for a null histogram, before the exception is thrown.
            if (analyzedTheoreticalHistogram == null) throw new ArgumentNullException("analyzedTheoreticalHistogram");
            if (computeScaleAndDropOffResult == null) throw new ArgumentNullException("computeScaleAndDropOffResult");
            if (determineUseOfPeaksResult == null) throw new ArgumentNullException("determineUseOfPeaksResult");

            m_analyzedTheoreticalHistogram = analyzedTheoreticalHistogram;
            // The masks are taken by reference from the peak-use result, not copied.
            m_qualityPeaks = determineUseOfPeaksResult.QualityPeaks;
            m_scalePeaks = determineUseOfPeaksResult.ScalePeaks;
            m_allPeaksWithinAndBetweenQWins = determineUseOfPeaksResult.AllPeaksWithinAndBetweenQWins;
            // These two doubles are copied by value, so later changes to the scale result do not
            // reach this object.
            m_qualityOfRegression = computeScaleAndDropOffResult.QualityOfRegression;
            m_marginalDropOffDecrease = computeScaleAndDropOffResult.MarginalDropOffDecrease;
        }
        #endregion Constructors

        #region Properties

        public TheoreticalHistogram AnalyzedTheoreticalHistogram
        {
            get
            {
                return m_analyzedTheoreticalHistogram;
            }
            set
            {
                m_analyzedTheoreticalHistogram = value;
            }
        }

        public bool[] ReferencePeaks
        {
            get
            {
                // Null when either mask is missing or when the two masks differ in length.
                if (m_qualityPeaks == null || m_scalePeaks == null)
                {
                    return null;
                }

                if (m_qualityPeaks.Length != m_scalePeaks.Length)
                {
                    return null;
                }

                // A new array is built on every read. A dispensation is a reference peak when it
                // is a quality peak or a scale peak; for example, quality [T, F, F] and scale [F,
                // F, T] give [T, F, T].
                bool[] referencePeaks = new bool[m_qualityPeaks.Length];

                for (int i = 0; i < m_qualityPeaks.Length; i++)
                {
                    referencePeaks[i] = m_qualityPeaks[i] || m_scalePeaks[i];
                }

                return referencePeaks;
            }
        }

        public bool[] ConstantPeaks
        {
            get
            {
                bool[] referencePeaks = ReferencePeaks;
                // The length is guarded to 0 so that a null histogram reaches the null return
                // below without throwing.
                int analyzedTheoreticalHistogramLength = AnalyzedTheoreticalHistogram != null ? AnalyzedTheoreticalHistogram.Length : 0;

                if (referencePeaks == null || AnalyzedTheoreticalHistogram == null)
                {
                    return null;
                }

                // The mask must match the histogram's dispensations one to one; otherwise the
                // result is null.
                if (referencePeaks.Length != analyzedTheoreticalHistogramLength)
                {
                    return null;
                }
                bool[] constantPeaks = new bool[analyzedTheoreticalHistogramLength];

                for (int i = 0; i < analyzedTheoreticalHistogramLength; i++)
                {
                    SequenceDispensation dispensation = AnalyzedTheoreticalHistogram[i];

                    // A dispensation counts only when three things hold: it is a constant peak,
                    // GetIdealIntensity(0) is positive, and it is a reference peak. A constant
                    // peak whose ideal value is 0 therefore stays false even when it is a scale
                    // peak.
                    if (dispensation.IsConstantPeak() && dispensation.GetIdealIntensity(0) > 0 && referencePeaks[i])
                    {
                        constantPeaks[i] = true;
                    }
                }

                return constantPeaks;
            }
        }

        public bool[] ScalePeaks
        {
            get
            {
                return m_scalePeaks;
            }
            set
            {
                m_scalePeaks = value;
            }
        }

        public bool[] QualityPeaks
        {
            get
            {
                return m_qualityPeaks;
            }
            set
            {
                m_qualityPeaks = value;
            }
        }

        public double QualityOfRegression
        {
            get
            {
                return m_qualityOfRegression;
            }
            set
            {
                m_qualityOfRegression = value;
            }
        }

        public double MarginalDropOffDecrease
        {
            get
            {
                return m_marginalDropOffDecrease;
            }
            set
            {
                m_marginalDropOffDecrease = value;
            }
        }

        public bool[] AllPeaksWithinAndBetweenQWins
        {
            get
            {
                return m_allPeaksWithinAndBetweenQWins;
            }
            set
            {
                m_allPeaksWithinAndBetweenQWins = value;
            }
        }

        #endregion Properties
    }
}
