/*
 * Holds the tuning values for the polymorphism calculation, copied from a default-parameter
 * provider, and a compression curve that maps a nucleotide multiplicity to an expected signal.
 * Compress does piecewise-linear interpolation between the curve's points; when no provider or no
 * curve is given, a built-in seven-point curve is used. The scalar properties can be overridden
 * after construction, while the curve can only be changed through the list its property returns.
 */
using System.Collections.Generic;
using Sellezo.PyroSmart.Exceptions;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation
{
  public class PolymorphismCalculationParameters : IAnalysisStepParameters
  {
    private double m_aPeakAdjustmentFactor;                         // Dispensation Error Tolerance value A
    private double m_polySignalToNoiseLimit;
    private List<KeyValuePair<int, double>> m_compressionCurves;    // 4N(m) (Description Phase II) Quantified signal of an IUPAC nucleotide multiplicity m.
    private bool m_useAlternativeHomopolymerFrequencyCalculation;
    private int m_homopolymerMultiplicity;
    private int m_nrOfInsufficientDataDispensations;
    private double m_insufficientDataWarningPercentage;
    private double m_peakDetectionLimit;
    private double m_analyzableTemplateSNLimit;

    /// <summary>
    /// With a null provider every scalar keeps its default of zero or false, and only the curve is
    /// filled.
    /// </summary>
    public PolymorphismCalculationParameters(IPolymorphismCalculationDefaultParameterProvider defaultParameters)
    {
      if (defaultParameters != null)
      {
        m_aPeakAdjustmentFactor = defaultParameters.APeakReductionFactor;
        m_polySignalToNoiseLimit = defaultParameters.PolymorphismSignalToNoiseLimit;
        m_useAlternativeHomopolymerFrequencyCalculation = defaultParameters.UseAlternativeHomopolymerFrequencyCalculation;
        m_homopolymerMultiplicity = defaultParameters.HomopolymerMultiplicity;
        m_nrOfInsufficientDataDispensations = defaultParameters.NrOfInsufficientDataDispensations;
        m_insufficientDataWarningPercentage = defaultParameters.InsufficientDataWarningPercentage;
        m_peakDetectionLimit = defaultParameters.PeakDetectionLimit;
        m_analyzableTemplateSNLimit = defaultParameters.AnalyzableTemplateSNLimit;
      }
      // Runs outside the null check so the curve is always set and Compress always has a list to
      // search.
      FillCompressionCurves(defaultParameters != null ? defaultParameters.CompressionCurves : null);
    }

    /// <summary>
    /// A supplied list is kept by reference, not copied, so the provider and this object share its
    /// points.
    /// </summary>
    private void FillCompressionCurves(List<KeyValuePair<int, double>> defaultValues)
    {
      if (defaultValues != null)
      {
        m_compressionCurves = defaultValues;
      }
      else
      {
        // Built-in curve; the point at 1000 bounds the search so multiplicities above 5 still fall
        // inside a segment.
        m_compressionCurves = new List<KeyValuePair<int, double>>();
        m_compressionCurves.Add(new KeyValuePair<int, double>(0, 0));			// Nm curve of e.g. DNA
        m_compressionCurves.Add(new KeyValuePair<int, double>(1, 1));
        m_compressionCurves.Add(new KeyValuePair<int, double>(2, 1.93));
        m_compressionCurves.Add(new KeyValuePair<int, double>(3, 2.79));
        m_compressionCurves.Add(new KeyValuePair<int, double>(4, 3.58));
        m_compressionCurves.Add(new KeyValuePair<int, double>(5, 4.30));
        m_compressionCurves.Add(new KeyValuePair<int, double>(1000, 860));	// only to have an upper limit
      }
    }

    #region Public Methods

    /// <summary>
    /// Returns the compression factor of an IUPAC value.
    /// </summary>
    /// <param name="multiplicity">Nucleotide multiplicity.</param>
    /// <returns>Quantified peak value.</returns>
    public double Compress(double multiplicity)
    {
      // Each adjacent pair of points forms a segment, searched in list order; a segment is found
      // only when keys ascend.
      for (int i = 0; i < m_compressionCurves.Count - 1; i++)
      {
        // Bounds are inclusive, so an exact key such as 2 matches the segment ending there and
        // yields that point's value, 1.93.
        if (multiplicity >= m_compressionCurves[i].Key && multiplicity <= m_compressionCurves[i + 1].Key)
        {
          // Example with the built-in curve: multiplicity 2.5 lies between (2, 1.93) and (3,
          // 2.79), giving 1.93 + 0.5 × 0.86 = 2.36.
          return (m_compressionCurves[i].Value + ((multiplicity - m_compressionCurves[i].Key) / (m_compressionCurves[i + 1].Key - m_compressionCurves[i].Key)) * (m_compressionCurves[i + 1].Value - m_compressionCurves[i].Value));
        }
      }

      // Reached for a multiplicity below the first key or above the last, or when the list holds
      // fewer than two points.
      throw new Exceptions.PyroSmartAnalysisException(ExceptionMessages.MissingCompressionCurves);
    }
    #endregion


    public double APeakAdjustmentFactor
    {
      get { return m_aPeakAdjustmentFactor; }
      set { m_aPeakAdjustmentFactor = value; }
    }

    public double PolymorphismSignalToNoiseLimit
    {
      get { return m_polySignalToNoiseLimit; }
      set { m_polySignalToNoiseLimit = value; }
    }

    /// <summary>
    /// There is no setter, but the returned list is the live instance, so adding or removing points
    /// changes what Compress uses.
    /// </summary>
    public List<KeyValuePair<int, double>> CompressionCurves
    {
      get { return m_compressionCurves; }
    }

    public bool UseAlternativeHomopolymerFrequencyCalculation
    {
      get { return m_useAlternativeHomopolymerFrequencyCalculation; }
      set { m_useAlternativeHomopolymerFrequencyCalculation = value; }
    }

    public int HomopolymerMultiplicity
    {
      get { return m_homopolymerMultiplicity; }
      set { m_homopolymerMultiplicity = value; }
    }

    public int NrOfInsufficientDataDispensations
    {
      get { return m_nrOfInsufficientDataDispensations; }
      set { m_nrOfInsufficientDataDispensations = value; }
    }

    public double InsufficientDataWarningPercentage
    {
      get { return m_insufficientDataWarningPercentage; }
      set { m_insufficientDataWarningPercentage = value; }
    }

    public double PeakDetectionLimit
    {
      get { return m_peakDetectionLimit; }
      set { m_peakDetectionLimit = value; }
    }

    public double AnalyzableTemplateSNLimit
    {
      get { return m_analyzableTemplateSNLimit; }
      set { m_analyzableTemplateSNLimit = value; }
    }
  }
}
