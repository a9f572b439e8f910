/*
 * Packages the inputs for the scale and drop-off computation: a theoretical histogram, the
 * measured signal histogram, a per-peak flag array marking which peaks serve for scaling, and the
 * signal-to-noise level above which a peak counts as real. The constructor reads the signal values
 * and the real-peak level from the peak properties provider once, so later changes on the provider
 * do not reach this object.
 */
using System;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff
{
  public class ComputeScaleAndDropOffInData : IAnalysisStepInData
  {
    private Structures.TheoreticalHistogram m_theoreticalHistogram;  // Theoretical histograms
    private Structures.Histogram m_measuredIntensities;              // Measured intensities
    private bool[] m_usedAsScalePeaks;                               // which of the peaks should be used
    private double m_realPeakLevel;                                  // the SN level which should be considered as a real peak

    /// <summary>
    /// Only the histogram and the provider are null-checked; usedAsScalePeaks may be null and is
    /// stored as given.
    /// </summary>
    public ComputeScaleAndDropOffInData(Structures.TheoreticalHistogram theoreticalHistogram, IPeakPropertiesProvider peakProperties, bool[] usedAsScalePeaks)
    {
      if (theoreticalHistogram == null)
        throw new ArgumentNullException("theoreticalHistogram");

      if (peakProperties == null)
        throw new ArgumentNullException("peakProperties");

      m_theoreticalHistogram = theoreticalHistogram;
      m_measuredIntensities = peakProperties.SignalValues;
      m_usedAsScalePeaks = usedAsScalePeaks;
      m_realPeakLevel = peakProperties.RealPeakLevel;
    }

    /// <summary>
    /// These setters do no checks, so null can be stored after construction despite the
    /// constructor's guards.
    /// </summary>
    public Structures.TheoreticalHistogram TheoreticalHistogram
    {
      get { return m_theoreticalHistogram; }
      set { m_theoreticalHistogram = value; }
    }

    public Structures.Histogram MeasuredIntensities
    {
      get { return m_measuredIntensities; }
      set { m_measuredIntensities = value; }
    }

    public bool[] UsedAsScalePeaks
    {
      get { return m_usedAsScalePeaks; }
      set { m_usedAsScalePeaks = value; }
    }

    public double RealPeakLevel
    {
      get { return m_realPeakLevel; }
      set { m_realPeakLevel = value; }
    }
  }
}
