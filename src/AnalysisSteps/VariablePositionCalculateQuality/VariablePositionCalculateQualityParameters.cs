/*
 * Extends the base quality parameters with settings for judging a variable position, all copied
 * once from a default-value provider in the constructor: pairs of limits, Ignore flags, counts,
 * InDel factors and two peak error tolerance curves. GetLowerPeakErrorTolerance and
 * GetHigherPeakErrorTolerance read those curves at call time and interpolate a tolerance for a
 * multiplicity, extrapolating proportionally beyond the curve. Each scalar value can be replaced
 * through its property after construction; the curves can only be changed through the lists their
 * properties return.
 */
using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CalculateQuality;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality
{
  public class VariablePositionCalculateQualityParameters : CalculateQualityParameters
  {
    /// <summary>
    /// Counts taken from the provider as given; this class enforces no minimum, so zero or negative
    /// values pass through unchanged.
    /// </summary>
    private int m_nrOfIncludedQualityPeaksAfterVariableRegion;
    private int m_minimumNumberOfPeaksInWindow;

    private double m_numberOfSpfPercentageForOverallWarning;
    private double m_numberOfSpfForOverallWarning;

    /// <summary>
    /// Each limits field holds a ValuePair of two doubles taken from the provider as given; this
    /// class never orders, compares or validates the two values.
    /// </summary>
    private ValuePair<double, double> m_polySignalToNoiseLimits;
    private ValuePair<double, double> m_templateSNDeviationLimits;
    private ValuePair<double, double> m_RluCutoffLimits;
    private ValuePair<double, double> m_polymorphismSpfLimits;
    private ValuePair<double, double> m_surroundingSpfLimits;
    private ValuePair<double, double> m_surroundingScoreLimits;
    private ValuePair<double, double> m_nrOfReferencePeaksLimits;
    private ValuePair<double, double> m_referencePeakPatternLimits;
    private ValuePair<double, double> m_QNormLimits;
    private ValuePair<double, double> m_QDropOffLimits;
    /// <summary>
    /// A single threshold rather than a pair, unlike the neighbouring limits fields.
    /// </summary>
    private double m_substratePeakSNLimit;
    private ValuePair<double, double> m_substratePeaksLimits;
    private ValuePair<double, double> m_meanPeakWidthLimits;
    private ValuePair<double, double> m_dispensationErrorLimits;
    private ValuePair<double, double> m_missingPeaksInCycleLimits;
    private ValuePair<double, double> m_initialBaselineDriftLimits;
    private ValuePair<double, double> m_overallBaselineDriftLimits;

    /// <summary>
    /// These flags are only stored and returned here; no shown method reads them.
    /// </summary>
    private bool m_ignoreHighPreSequencingSignal;
    private bool m_saveIgnoredWarnings;
    private bool m_ignoreLowSignalToNoiseRatio;
    private bool m_ignoreInitialBaselineDrift;
    private bool m_ignorePossibleDispensationErrors;
    private bool m_ignoreWidePeaks;

    /// <summary>
    /// Plain numbers stored as given; this class applies none of these factors itself.
    /// </summary>
    private double m_APeakReductionFactor;
    private int m_inDelHomopolymerWarningLimit;
    private double m_surroundingScoreInDelFactor;
    private double m_surroundingSpfInDelFactor;
    /// <summary>
    /// Curve points as (multiplicity key, tolerance value) pairs; both tolerance methods walk them
    /// in list order, so keys must ascend for interpolation to find a segment.
    /// </summary>
    private List<KeyValuePair<int, double>> m_lowerPeakErrorToleranceCurves;
    private List<KeyValuePair<int, double>> m_higherPeakErrorToleranceCurves;


    /// <summary>
    /// The base constructor runs first with the same provider; afterwards defaultValues is
    /// dereferenced without a null check, so a null provider ends in an exception rather than
    /// defaults.
    /// </summary>
    public VariablePositionCalculateQualityParameters(IVariablePositionCalculateQualityDefaultParameterProvider defaultValues) : base(defaultValues)
    {
      m_nrOfIncludedQualityPeaksAfterVariableRegion = defaultValues.NrOfIncludedQualityPeaksAfterVariableRegion;
      m_minimumNumberOfPeaksInWindow = defaultValues.MinimumNumberOfPeaksInWindow;

      m_polySignalToNoiseLimits = defaultValues.PolymorphismSignalToNoiseLimits;
      m_templateSNDeviationLimits = defaultValues.TemplateSNDeviationLimits;
      m_RluCutoffLimits = defaultValues.RluCutoffLimits;
      m_polymorphismSpfLimits = defaultValues.PolymorphismSpfLimits;
      m_surroundingSpfLimits = defaultValues.SurroundingSpfLimits;
      m_surroundingScoreLimits = defaultValues.SurroundingScoreLimits;
      m_nrOfReferencePeaksLimits = defaultValues.NrOfReferencePeaksLimits;
      m_referencePeakPatternLimits = defaultValues.ReferencePeakPatternLimits;
      m_QNormLimits = defaultValues.QNormLimits;
      m_QDropOffLimits = defaultValues.QDropOffLimits;
      m_substratePeakSNLimit = defaultValues.SubstratePeakSNLimit;
      m_substratePeaksLimits = defaultValues.SubstratePeaksLimits;
      m_meanPeakWidthLimits = defaultValues.MeanPeakWidthLimits;
      m_dispensationErrorLimits = defaultValues.DispensationErrorLimits;
      m_missingPeaksInCycleLimits = defaultValues.MissingPeaksInCycleLimits;
      m_overallBaselineDriftLimits = defaultValues.OverallBaselineDriftLimits;

      m_ignoreHighPreSequencingSignal = defaultValues.IgnoreHighPreSequencingSignal;
      m_saveIgnoredWarnings = defaultValues.SaveIgnoredWarnings;
      m_ignoreLowSignalToNoiseRatio = defaultValues.IgnoreLowSignalToNoiseRatio;
      m_ignoreInitialBaselineDrift = defaultValues.IgnoreInitialBaselineDrift;
      m_ignorePossibleDispensationErrors = defaultValues.IgnorePossibleDispensationErrors;
      m_ignoreWidePeaks = defaultValues.IgnoreWidePeaks;

      m_numberOfSpfPercentageForOverallWarning = defaultValues.NumberOfSpfPercentageForOverallWarning;
      m_numberOfSpfForOverallWarning = defaultValues.NumberOfSpfForOverallWarning;

      // Both curve lists are kept by reference, so the provider and this object share the same
      // points and later edits on either side show up in both.
      m_lowerPeakErrorToleranceCurves = defaultValues.LowerPeakErrorToleranceCurves;
      m_higherPeakErrorToleranceCurves = defaultValues.HigherPeakErrorToleranceCurves;

      m_APeakReductionFactor = defaultValues.APeakReductionFactor;
      m_inDelHomopolymerWarningLimit = defaultValues.InDelHomopolymerWarningLimit;
      m_surroundingScoreInDelFactor = defaultValues.SurroundingScoreInDelFactor;
      m_surroundingSpfInDelFactor = defaultValues.SurroundingSpfInDelFactor;
    }

    /// <summary>
    /// Finds the first pair of adjacent points whose keys enclose the multiplicity, bounds
    /// inclusive, and interpolates linearly between them; for example, with points (2, 0.4) and (4,
    /// 0.8), a multiplicity of 3 gives 0.4 + 0.5 × 0.4 = 0.6.
    /// </summary>
    public double GetLowerPeakErrorTolerance(double multiplicity)
    {
      for (int i = 0; i < m_lowerPeakErrorToleranceCurves.Count - 1; i++)
      {
        if (multiplicity >= m_lowerPeakErrorToleranceCurves[i].Key && multiplicity <= m_lowerPeakErrorToleranceCurves[i + 1].Key)
        {
          return m_lowerPeakErrorToleranceCurves[i].Value + (multiplicity - m_lowerPeakErrorToleranceCurves[i].Key) / (m_lowerPeakErrorToleranceCurves[i + 1].Key - m_lowerPeakErrorToleranceCurves[i].Key) * (m_lowerPeakErrorToleranceCurves[i + 1].Value - m_lowerPeakErrorToleranceCurves[i].Value);
        }
      }
      // Outside every segment, above the last key or below the first, the value scales along the
      // line through the origin and the last point: with last point (5, 1.0), multiplicity 7 gives
      // 7 × 1.0 / 5 = 1.4. A one-point list always lands here, and an empty list fails on index
      // -1.
      return multiplicity * m_lowerPeakErrorToleranceCurves[m_lowerPeakErrorToleranceCurves.Count - 1].Value / m_lowerPeakErrorToleranceCurves[m_lowerPeakErrorToleranceCurves.Count - 1].Key;
    }

    /// <summary>
    /// Same lookup as the lower tolerance, applied to the higher curve; the two lists are
    /// independent and may hold different keys and point counts.
    /// </summary>
    public double GetHigherPeakErrorTolerance(double multiplicity)
    {
      for (int i = 0; i < m_higherPeakErrorToleranceCurves.Count - 1; i++)
      {
        if (multiplicity >= m_higherPeakErrorToleranceCurves[i].Key && multiplicity <= m_higherPeakErrorToleranceCurves[i + 1].Key)
        {
          return m_higherPeakErrorToleranceCurves[i].Value + (multiplicity - m_higherPeakErrorToleranceCurves[i].Key) / (m_higherPeakErrorToleranceCurves[i + 1].Key - m_higherPeakErrorToleranceCurves[i].Key) * (m_higherPeakErrorToleranceCurves[i + 1].Value - m_higherPeakErrorToleranceCurves[i].Value);
        }
      }
      // Same proportional extrapolation through the origin and the last point of the higher curve,
      // used whenever no segment encloses the multiplicity.
      return multiplicity * m_higherPeakErrorToleranceCurves[m_higherPeakErrorToleranceCurves.Count - 1].Value / m_higherPeakErrorToleranceCurves[m_higherPeakErrorToleranceCurves.Count - 1].Key;
    }


    /// <summary>
    /// Setters replace a stored value without checks; the value returned is exactly what the
    /// provider or the last setter supplied.
    /// </summary>
    public ValuePair<double, double> PolymorphismSignalToNoiseLimits
    {
      get { return m_polySignalToNoiseLimits; }
      set { m_polySignalToNoiseLimits = value; }
    }

    public ValuePair<double, double> TemplateSNDeviationLimits
    {
      get { return m_templateSNDeviationLimits; }
      set { m_templateSNDeviationLimits = value; }
    }

    public ValuePair<double, double> PolymorphismSpfLimits
    {
      get { return m_polymorphismSpfLimits; }
      set { m_polymorphismSpfLimits = value; }
    }

    /// <summary>
    /// Stored next to the Spf and score limits, but this class never combines the factor with
    /// either limits pair.
    /// </summary>
    public double SurroundingSpfInDelFactor
    {
      get { return m_surroundingSpfInDelFactor; }
      set { m_surroundingSpfInDelFactor = value; }
    }

    public ValuePair<double, double> SurroundingSpfLimits
    {
      get { return m_surroundingSpfLimits; }
      set { m_surroundingSpfLimits = value; }
    }

    public double SurroundingScoreInDelFactor
    {
      get { return m_surroundingScoreInDelFactor; }
      set { m_surroundingScoreInDelFactor = value; }
    }

    public ValuePair<double, double> SurroundingScoreLimits
    {
      get { return m_surroundingScoreLimits; }
      set { m_surroundingScoreLimits = value; }
    }

    public ValuePair<double, double> NrOfReferencePeaksLimits
    {
      get { return m_nrOfReferencePeaksLimits; }
      set { m_nrOfReferencePeaksLimits = value; }
    }

    public ValuePair<double, double> ReferencePeakPatternLimits
    {
      get { return m_referencePeakPatternLimits; }
      set { m_referencePeakPatternLimits = value; }
    }

    public ValuePair<double, double> QNormLimits
    {
      get { return m_QNormLimits; }
      set { m_QNormLimits = value; }
    }

    public ValuePair<double, double> QDropOffLimits
    {
      get { return m_QDropOffLimits; }
      set { m_QDropOffLimits = value; }
    }

    public double SubstratePeakSNLimit
    {
      get { return m_substratePeakSNLimit; }
      set { m_substratePeakSNLimit = value; }
    }

    public ValuePair<double, double> SubstratePeaksLimits
    {
      get { return m_substratePeaksLimits; }
      set { m_substratePeaksLimits = value; }
    }

    public ValuePair<double, double> MeanPeakWidthLimits
    {
      get { return m_meanPeakWidthLimits; }
      set { m_meanPeakWidthLimits = value; }
    }

    public ValuePair<double, double> DispensationErrorLimits
    {
      get { return m_dispensationErrorLimits; }
      set { m_dispensationErrorLimits = value; }
    }

    public ValuePair<double, double> MissingPeaksInCycleLimits
    {
      get { return m_missingPeaksInCycleLimits; }
      set { m_missingPeaksInCycleLimits = value; }
    }

    public ValuePair<double, double> InitialBaselineDriftLimits
    {
      get { return m_initialBaselineDriftLimits; }
      set { m_initialBaselineDriftLimits = value; }
    }

    public ValuePair<double, double> OverallBaselineDriftLimits
    {
      get { return m_overallBaselineDriftLimits; }
      set { m_overallBaselineDriftLimits = value; }
    }

    /// <summary>
    /// An integer limit, unlike the ValuePair limits around it, stored without range checks.
    /// </summary>
    public int InDelHomopolymerWarningLimit
    {
      get { return m_inDelHomopolymerWarningLimit; }
      set { m_inDelHomopolymerWarningLimit = value; }
    }

    /// <summary>
    /// Both overall-warning values are doubles taken from the provider, with no relation between
    /// them enforced here.
    /// </summary>
    public double NumberOfSpfPercentageForOverallWarning
    {
      get { return m_numberOfSpfPercentageForOverallWarning; }
      set { m_numberOfSpfPercentageForOverallWarning = value; }
    }

    public double NumberOfSpfForOverallWarning
    {
      get { return m_numberOfSpfForOverallWarning; }
      set { m_numberOfSpfForOverallWarning = value; }
    }

    /// <summary>
    /// Counts returned as stored; nothing here checks them against each other or against the number
    /// of peaks available.
    /// </summary>
    public int NrOfIncludedQualityPeaksAfterVariableRegion
    {
      get { return m_nrOfIncludedQualityPeaksAfterVariableRegion; }
      set { m_nrOfIncludedQualityPeaksAfterVariableRegion = value; }
    }

    public int MinimumNumberOfPeaksInWindow
    {
      get { return m_minimumNumberOfPeaksInWindow; }
      set { m_minimumNumberOfPeaksInWindow = value; }
    }

    /// <summary>
    /// There is no setter, but the returned list is the same instance GetLowerPeakErrorTolerance
    /// reads, so edits to its points change that method's results at once.
    /// </summary>
    public List<KeyValuePair<int, double>> LowerPeakErrorToleranceCurves
    {
      get { return m_lowerPeakErrorToleranceCurves; }
    }

    /// <summary>
    /// Likewise the live list behind GetHigherPeakErrorTolerance; replacing or reordering its
    /// points alters the segments that method finds.
    /// </summary>
    public List<KeyValuePair<int, double>> HigherPeakErrorToleranceCurves
    {
      get { return m_higherPeakErrorToleranceCurves; }
    }

    public double APeakReductionFactor
    {
      get { return m_APeakReductionFactor; }
      set { m_APeakReductionFactor = value; }
    }

    /// <summary>
    /// These Ignore and Save flags are plain stored booleans exposed for callers; changing one has
    /// no effect within this class.
    /// </summary>
    public bool IgnoreHighPreSequencingSignal
    {
      get { return m_ignoreHighPreSequencingSignal; }
      set { m_ignoreHighPreSequencingSignal = value; }
    }

    public bool SaveIgnoredWarnings
    {
      get { return m_saveIgnoredWarnings; }
      set { m_saveIgnoredWarnings = value; }
    }

    public bool IgnoreLowSignalToNoiseRatio
    {
      get { return m_ignoreLowSignalToNoiseRatio; }
      set { m_ignoreLowSignalToNoiseRatio = value; }
    }

    public bool IgnoreInitialBaselineDrift
    {
      get { return m_ignoreInitialBaselineDrift; }
      set { m_ignoreInitialBaselineDrift = value; }
    }

    public bool IgnorePossibleDispensationErrors
    {
      get { return m_ignorePossibleDispensationErrors; }
      set { m_ignorePossibleDispensationErrors = value; }
    }

    public bool IgnoreWidePeaks
    {
      get { return m_ignoreWidePeaks; }
      set { m_ignoreWidePeaks = value; }
    }
  }
}
