/*
 * Gathers the inputs of the polymorphism calculation step: the theoretical histogram plus the
 * signal values, signal-to-noise values, real-peak array and real-peak level, all read from the
 * peak properties provider once in the constructor. Each value is exposed through a property whose
 * setter stores whatever it is given.
 */
using System;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation
{
  public class PolymorphismCalculationInData : IAnalysisStepInData
  {
    private Structures.TheoreticalHistogram m_theoreticalHistogram;
    private Structures.Histogram m_signalValues;   // Approx. without pre-sequencing peak and cut-off (P#)
    private Structures.Histogram m_signalToNoiseValues; // P% = P#/sqrt(MeanNoise)
    /// <summary>
    /// Holds the same array instance the provider returned, so element changes made through either
    /// side are seen by both.
    /// </summary>
    private int[] m_realPeaks;
    private double m_realPeakLevel;

    /// <summary>
    /// Only peakProperties is null-checked; a null theoretical histogram is stored as given.
    /// </summary>
    public PolymorphismCalculationInData(Structures.TheoreticalHistogram theoreticalHistogram, IPeakPropertiesProvider peakProperties)
    {
      if (peakProperties == null)
        throw new ArgumentNullException("peakProperties");

      m_theoreticalHistogram = theoreticalHistogram;
      m_signalValues = peakProperties.SignalValues;   // Approx. without pre-sequencing peak and cut-off (P#)
      m_signalToNoiseValues = peakProperties.SignalToNoiseValues; // P% = P#/sqrt(MeanNoise)
      m_realPeaks = peakProperties.RealPeaks;
      m_realPeakLevel = peakProperties.RealPeakLevel;
    }

    public Structures.TheoreticalHistogram TheoreticalHistogram
    {
      get { return m_theoreticalHistogram; }
      set { m_theoreticalHistogram = value; }
    }

    public Structures.Histogram SignalValues
    {
      get { return m_signalValues; }
      set { m_signalValues = value; }
    }

    public Structures.Histogram SignalToNoiseValues
    {
      get { return m_signalToNoiseValues; }
      set { m_signalToNoiseValues = value; }
    }

    public int[] RealPeaks
    {
      get { return m_realPeaks; }
      set { m_realPeaks = value; }
    }

    public double RealPeakLevel
    {
      get { return m_realPeakLevel; }
      set { m_realPeakLevel = value; }
    }
  }
}
