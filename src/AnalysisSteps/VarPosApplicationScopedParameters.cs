using System;
using System.Collections.Generic;
using System.Configuration;
using Sellezo.PyroSmart.Utils;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
  // ----------------------------------------------------------------------+
  // Class   : VarPosApplicationScopedParameters
  // Purpose : Application Scoped Parameters for the VarPos assay         |
  // ----------------------------------------------------------------------+
  [SettingsGroupName("VarPosApplicationScopedParameters")]
  [SettingsProvider(typeof(System.Configuration.LocalFileSettingsProvider))]
  public class VarPosApplicationScopedParameters : ApplicationSettingsBase, IParseSequenceDefaultParameterProvider,
    ICreateTheoreticalHistogramDefaultParameterProvider, ICompensateTheoreticalHistogramDefaultParameterProvider,
    IDetermineUseOfPeaksDefaultParameterProvider, IComputeScaleAndDropOffDefaultParameterProvider,
    IPolymorphismCalculationDefaultParameterProvider, IVariablePositionCalculateQualityDefaultParameterProvider
  {
    // The one and only instance of VarPosApplicationScopedParameters.
    static VarPosApplicationScopedParameters _value;

    // Object synchronization class.
    private static object _syncObject = new object();

    // Lazily creates the singleton instance
    public static VarPosApplicationScopedParameters Value {
      // One instance serves every step through its provider interfaces. The second null check
      // inside the lock keeps two racing threads from each creating an instance. Once the instance
      // exists, the lock is skipped.
      get {
        if (_value == null)
          lock (_syncObject) {
            if (_value == null)
            {
              _value = new VarPosApplicationScopedParameters();
            }
          }
        return _value;
      }
    }

    // Maximum peak height
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>3.0</double>")]
    [ApplicationScopedSetting]    
    public double MaxPeakHeight
    {
        get
        {
            // Every getter unboxes the stored setting, so the setting's type must match the
            // property type or the cast throws InvalidCastException. The settings are application
            // scoped and have no setters, so they are read-only at run time.
            return ((double)(this["MaxPeakHeight"]));
        }
    }

      // Threshold for N:S ratio of the sample peaks which indicates an assay to be analyzable by PyroSmart.
      //This is compared with the Average N:S Ratio tag in the sample file.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>5</double>")]
    [ApplicationScopedSetting]
    public double AnalyzableTemplateSNLimit
    {
      get
      {
        return ((double)this["AnalyzableTemplateSNLimit"]);
      }
    }

    /// <summary>
    /// Peak detection limit. Like the other doubles it is serialized as XML, so its default is
    /// written as an XML fragment.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.3</double>")]
    [ApplicationScopedSetting]    
    public double PeakDetectionLimit
    {
        get
        {
            return ((double)(this["PeakDetectionLimit"]));
        }
    }

      // Template N:S check limit - if template N:S values in a sample deviates more than this limit a warning is shown.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>10</double>")]
    [ApplicationScopedSetting]    
    public double TemplateSNDeviationCheckLimit
    {
        get
        {
            return ((double)(this["TemplateSNDeviationCheckLimit"]));
        }
    }

    /// <summary>
    /// Fail limit for the template N:S deviation. It is paired with the check limit in
    /// TemplateSNDeviationLimits and scaled in NormalizationDeviationLimits.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>6</double>")]
    [ApplicationScopedSetting]    
    public double TemplateSNDeviationFailLimit
    {
        get
        {
            return ((double)(this["TemplateSNDeviationFailLimit"]));
        }
    }

    // Polymorphism SPF check limit - if any reference peaks have a SPF that deviates more than this limit a warning is shown.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.0</double>")]
    [ApplicationScopedSetting]
    public double PolymorphismSpfCheckLimit
    {
        get
        {
            return ((double)(this["PolymorphismSpfCheckLimit"]));
        }
    }

    // Polymorphism SPF fail limit - if any reference peaks have a SPF that deviates more than this limit the analysis fails.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.5</double>")]
    [ApplicationScopedSetting]
    public double PolymorphismSpfFailLimit
    {
        get
        {
            return ((double)(this["PolymorphismSpfFailLimit"]));
        }
    }

    // Surrounding SPF in-del factor - for in-dels in out of phase regions the surrounding SPF deviation check limit and
    //the fail analysis limit is multiplied by this factor.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.0</double>")]
    [ApplicationScopedSetting]
    public double SurroundingSpfInDelFactor
    {
        get
        {
            return ((double)(this["SurroundingSpfInDelFactor"]));
        }
    }

    // Surrounding SPF check limit - a warning on Quality Control tab is given if surrounding SPF is greater than this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.0</double>")]
    [ApplicationScopedSetting]
    public double SurroundingSpfCheckLimit
    {
        get
        {
            return ((double)(this["SurroundingSpfCheckLimit"]));
        }
    }

    // Surrounding SPF fail limit - the analysis fails if surrounding SPF is greater than this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.5</double>")]
    [ApplicationScopedSetting]
    public double SurroundingSpfFailLimit
    {
        get
        {
            return ((double)(this["SurroundingSpfFailLimit"]));
        }
    }

    // Surrounding Score in-del factor - for in-dels in out of phase regions the surrounding score deviation check limit and
    //the fail analysis limit is multiplied by this factor.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.0</double>")]
    [ApplicationScopedSetting]
    public double SurroundingScoreInDelFactor
    {
        get
        {
            return ((double)(this["SurroundingScoreInDelFactor"]));
        }
    }

    // Surrounding Score check limit - a warning on Quality Control tab is given if surrounding score is greater than this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.04</double>")]
    [ApplicationScopedSetting]
    public double SurroundingScoreCheckLimit
    {
        get
        {
            return ((double)(this["SurroundingScoreCheckLimit"]));
        }
    }

    // Surrounding Score fail limit - the analysis fails if surrounding score is greater than this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.06</double>")]
    [ApplicationScopedSetting]
    public double SurroundingScoreFailLimit
    {
        get
        {
            return ((double)(this["SurroundingScoreFailLimit"]));
        }
    }

    // Too many dispensation peaks - maximum number of peaks in a variable region. A warning on Quality Control tab is given if the
    //peak deviation is greater than this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>4</double>")]
    [ApplicationScopedSetting]
    public double NrOfReferencePeaksCheckLimit
    {
        get
        {
            return ((double)(this["NrOfReferencePeaksCheckLimit"]));
        }
    }

    /// <summary>
    /// Fail limit for the number of reference peaks in a variable region, paired with the check
    /// limit in NrOfReferencePeaksLimits.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1</double>")]
    [ApplicationScopedSetting]    
    public double NrOfReferencePeaksFailLimit
    {
        get
        {
            return ((double)(this["NrOfReferencePeaksFailLimit"]));
        }
    }

    // A reference peak pattern check which has a spf deviation greater than this limit will cause a warning on Quality Control tab
    //for the dispensation order.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.03</double>")]
    [ApplicationScopedSetting]
    public double ReferencePeakPatternCheckLimit
    {
        get
        {
            return ((double)(this["ReferencePeakPatternCheckLimit"]));
        }
    }

    /// <summary>
    /// Fail limit for the reference peak pattern SPF deviation, paired with the check limit in
    /// ReferencePeakPatternLimits.
    /// </summary>
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.10</double>")]
    [ApplicationScopedSetting]    
    public double ReferencePeakPatternFailLimit
    {
        get
        {
            return ((double)(this["ReferencePeakPatternFailLimit"]));
        }
    }

    // If NumberOfSpfForOverallWarning is exceeded ATTENTION CHEMISTRY is shown for more than this percentage of all dispensations in each sample.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.1</double>")]
    [ApplicationScopedSetting]
    public double NumberOfSpfPercentageForOverallWarning
    {
        get
        {
            return ((double)(this["NumberOfSpfPercentageForOverallWarning"]));
        }
    }

    // If NumberOfSpfForOverallWarning is exceeded ATTENTION CHEMISTRY is shown for dispensations whose spf is greater than the SpfDeviationFailLimit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>4</double>")]
    [ApplicationScopedSetting]
    public double NumberOfSpfForOverallWarning
    {
        get
        {
            return ((double)(this["NumberOfSpfForOverallWarning"]));
        }
    }


  // SN deviation stringency factors
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<ArrayOfDouble xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><double>0.9</double><double>1.0</double><double>1.1</double></ArrayOfDouble>")]
    [ApplicationScopedSetting]
    public List<double> NormalizationStringencyFactors
    {
        get
          {
            // Indexed by the integer value of NormalizationDeviationStringencyLevel. The list
            // needs one entry per StringencyValue, in enum order; a shorter list makes
            // NormalizationDeviationLimits throw ArgumentOutOfRangeException.
            return ((List<double>)(this["NormalizationStringencyFactors"]));
          }
    }


    // Spf and in-del spf stringency factors
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<ArrayOfDouble xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><double>1.2</double><double>1.0</double><double>0.8</double></ArrayOfDouble>")]
    [ApplicationScopedSetting]
    public List<double> PatternStringencyFactors
    {
        get
        {
            // Indexed by the integer value of PatternDeviationStringencyLevel. The same ordering
            // rule applies as for NormalizationStringencyFactors.
            return ((List<double>)(this["PatternStringencyFactors"]));
        }
    } 


    /// <summary>
    /// Enum settings are stored as the value name. The integer behind the name selects the factor
    /// in NormalizationStringencyFactors.
    /// </summary>
    [DefaultSettingValue("Normal")]
    [ApplicationScopedSetting]
    public StringencyValue NormalizationDeviationStringencyLevel
    {
        get
        {
            return ((StringencyValue)(this["NormalizationDeviationStringencyLevel"]));
        }
    }

    /// <summary>
    /// The integer behind this level selects the factor in PatternStringencyFactors.
    /// </summary>
    [DefaultSettingValue("Normal")]
    [ApplicationScopedSetting]
    public StringencyValue PatternDeviationStringencyLevel
    {
        get
        {
            return ((StringencyValue)(this["PatternDeviationStringencyLevel"]));
        }
    } 

    /// <summary>
    /// Minimum number of peaks in a window. Ints and bools are stored in plain string form rather
    /// than as XML.
    /// </summary>
    [DefaultSettingValue("3")]
    [ApplicationScopedSetting()]
    public int MinimumNumberOfPeaksInWindow
    {
        get
        {
            return ((int)(this["MinimumNumberOfPeaksInWindow"]));
        }
    }

    [DefaultSettingValue("3")]
    [ApplicationScopedSetting()]
    public int NrOfIncludedQualityPeaksAfterVariableRegion
    {
        get
        {
            return ((int)(this["NrOfIncludedQualityPeaksAfterVariableRegion"]));
        }
    }

    /// <summary>
    /// Compression values at multiplicity 0 to 5, then at 1000. ToCurve turns them into the same
    /// points as the built-in curve in PolymorphismCalculationParameters.
    /// </summary>
    [DefaultSettingValue("<ArrayOfDouble xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><double>0.0</double><double>1.0</double><double>1.93</double><double>2.79</double><double>3.58</double><double>4.3</double><double>860</double></ArrayOfDouble>")]
    [ApplicationScopedSetting]
    public List<double> CompressionCurves
    {
        get
        {
            return ((List<double>)(this["CompressionCurves"]));
        }
    }

    // A peaks are read this factor lower than the others before comparing them with the theoretical peaks.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.9</double>")]
    [ApplicationScopedSetting]
    public double APeakReductionFactor
    {
        get
        {
            return ((double)(this["APeakReductionFactor"]));
        }
    }

    // Signal-to-noise ratio from which a peak of a variable region counts as a peak.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>3</double>")]
    [ApplicationScopedSetting]
    public double PolymorphismSignalToNoiseLimit
    {
        get
        {
            return ((double)(this["PolymorphismSignalToNoiseLimit"]));
        }
    }

    // Calculate the frequencies of polymorphisms with long homopolymers from the variable bases only.
    [DefaultSettingValue("False")]
    [ApplicationScopedSetting]
    public bool UseAlternativeHomopolymerFrequencyCalculation
    {
        get
        {
            return ((bool)(this["UseAlternativeHomopolymerFrequencyCalculation"]));
        }
    }

    // Multiplicity from which a variable peak counts as a homopolymer.
    [DefaultSettingValue("4")]
    [ApplicationScopedSetting]
    public int HomopolymerMultiplicity
    {
        get
        {
            return ((int)(this["HomopolymerMultiplicity"]));
        }
    }

    // Number of first dispensations checked for missing peaks before a polymorphism is calculated.
    [DefaultSettingValue("10")]
    [ApplicationScopedSetting]
    public int NrOfInsufficientDataDispensations
    {
        get
        {
            return ((int)(this["NrOfInsufficientDataDispensations"]));
        }
    }

    // Share of those dispensations that may miss their peak.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.5</double>")]
    [ApplicationScopedSetting]
    public double InsufficientDataWarningPercentage
    {
        get
        {
            return ((double)(this["InsufficientDataWarningPercentage"]));
        }
    }

    // Tolerated deviation of a peak above its expected height, per multiplicity 0..5 and at 1000.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<ArrayOfDouble xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><double>0.2</double><double>0.2</double><double>0.25</double><double>0.3</double><double>0.35</double><double>0.4</double><double>80</double></ArrayOfDouble>")]
    [ApplicationScopedSetting]
    public List<double> LowerPeakErrorToleranceCurves
    {
        get
        {
            // The lower and higher tolerance curves have identical defaults. Each is turned into
            // (multiplicity, value) points by ToCurve, with the last value at 1000.
            return ((List<double>)(this["LowerPeakErrorToleranceCurves"]));
        }
    }

    // Tolerated deviation of a peak below its expected height, per multiplicity 0..5 and at 1000.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<ArrayOfDouble xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><double>0.2</double><double>0.2</double><double>0.25</double><double>0.3</double><double>0.35</double><double>0.4</double><double>80</double></ArrayOfDouble>")]
    [ApplicationScopedSetting]
    public List<double> HigherPeakErrorToleranceCurves
    {
        get
        {
            return ((List<double>)(this["HigherPeakErrorToleranceCurves"]));
        }
    }

    // Polymorphism signal-to-noise check limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>10</double>")]
    [ApplicationScopedSetting]
    public double PolymorphismSignalToNoiseCheckLimit
    {
        get
        {
            return ((double)(this["PolymorphismSignalToNoiseCheckLimit"]));
        }
    }

    // Polymorphism signal-to-noise fail limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>5</double>")]
    [ApplicationScopedSetting]
    public double PolymorphismSignalToNoiseFailLimit
    {
        get
        {
            return ((double)(this["PolymorphismSignalToNoiseFailLimit"]));
        }
    }

    // A warning is given if the mean scale factor of a variable region is below this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>10</double>")]
    [ApplicationScopedSetting]
    public double RluCutoffCheckLimit
    {
        get
        {
            return ((double)(this["RluCutoffCheckLimit"]));
        }
    }

    // The analysis fails if the mean scale factor of a variable region is below this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>5</double>")]
    [ApplicationScopedSetting]
    public double RluCutoffFailLimit
    {
        get
        {
            return ((double)(this["RluCutoffFailLimit"]));
        }
    }

    // A warning is given if the residual share of the scale regression is above this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.05</double>")]
    [ApplicationScopedSetting]
    public double QNormCheckLimit
    {
        get
        {
            return ((double)(this["QNormCheckLimit"]));
        }
    }

    // The analysis fails if the residual share of the scale regression is above this limit.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.1</double>")]
    [ApplicationScopedSetting]
    public double QNormFailLimit
    {
        get
        {
            return ((double)(this["QNormFailLimit"]));
        }
    }

    // A warning is given if the drop-off removes a larger share of the scale regression residual (a strong drop-off).
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.97</double>")]
    [ApplicationScopedSetting]
    public double QDropOffCheckLimit
    {
        get
        {
            return ((double)(this["QDropOffCheckLimit"]));
        }
    }

    // The analysis fails if the drop-off removes a larger share of the scale regression residual.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.99</double>")]
    [ApplicationScopedSetting]
    public double QDropOffFailLimit
    {
        get
        {
            return ((double)(this["QDropOffFailLimit"]));
        }
    }

    // Number of variable dispensations of an in-del from which its quality checks are relaxed.
    [DefaultSettingValue("4")]
    [ApplicationScopedSetting]
    public int InDelHomopolymerWarningLimit
    {
        get
        {
            return ((int)(this["InDelHomopolymerWarningLimit"]));
        }
    }

    // A peak lower than this share of its scale factor counts as missing.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.3</double>")]
    [ApplicationScopedSetting]
    public double MissingPeaksInCycleDetectionLimit
    {
        get
        {
            return ((double)(this["MissingPeaksInCycleDetectionLimit"]));
        }
    }

    // Signal-to-noise ratio from which the substrate peak counts as a peak.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>10</double>")]
    [ApplicationScopedSetting]
    public double SubstratePeakSNLimit
    {
        get
        {
            return ((double)(this["SubstratePeakSNLimit"]));
        }
    }

    // Substrate peak height relative to the template scale factor giving a warning.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.5</double>")]
    [ApplicationScopedSetting]
    public double SubstratePeaksCheckLimit
    {
        get
        {
            return ((double)(this["SubstratePeaksCheckLimit"]));
        }
    }

    // Substrate peak height relative to the template scale factor failing the analysis.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.0</double>")]
    [ApplicationScopedSetting]
    public double SubstratePeaksFailLimit
    {
        get
        {
            return ((double)(this["SubstratePeaksFailLimit"]));
        }
    }

    // Mean width of the quality peaks, relative to a normal peak, giving a warning.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.5</double>")]
    [ApplicationScopedSetting]
    public double MeanPeakWidthCheckLimit
    {
        get
        {
            return ((double)(this["MeanPeakWidthCheckLimit"]));
        }
    }

    // Mean width of the quality peaks, relative to a normal peak, failing the analysis.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>2.0</double>")]
    [ApplicationScopedSetting]
    public double MeanPeakWidthFailLimit
    {
        get
        {
            return ((double)(this["MeanPeakWidthFailLimit"]));
        }
    }

    // Number of possible dispensation errors at a dispensation giving a warning.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.5</double>")]
    [ApplicationScopedSetting]
    public double DispensationErrorCheckLimit
    {
        get
        {
            return ((double)(this["DispensationErrorCheckLimit"]));
        }
    }

    // Number of possible dispensation errors at a dispensation failing the analysis.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.5</double>")]
    [ApplicationScopedSetting]
    public double DispensationErrorFailLimit
    {
        get
        {
            return ((double)(this["DispensationErrorFailLimit"]));
        }
    }

    // Number of missing peaks in a cycle giving a warning.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.5</double>")]
    [ApplicationScopedSetting]
    public double MissingPeaksInCycleCheckLimit
    {
        get
        {
            return ((double)(this["MissingPeaksInCycleCheckLimit"]));
        }
    }

    // Number of missing peaks in a cycle failing the analysis.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>1.5</double>")]
    [ApplicationScopedSetting]
    public double MissingPeaksInCycleFailLimit
    {
        get
        {
            return ((double)(this["MissingPeaksInCycleFailLimit"]));
        }
    }

    // Baseline drift over a variable region, relative to the norm amplitude, giving a warning.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.1</double>")]
    [ApplicationScopedSetting]
    public double OverallBaselineDriftCheckLimit
    {
        get
        {
            return ((double)(this["OverallBaselineDriftCheckLimit"]));
        }
    }

    // Baseline drift over a variable region, relative to the norm amplitude, failing the analysis.
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [DefaultSettingValue("<double>0.2</double>")]
    [ApplicationScopedSetting]
    public double OverallBaselineDriftFailLimit
    {
        get
        {
            return ((double)(this["OverallBaselineDriftFailLimit"]));
        }
    }

    // Do not let a high pre-sequencing signal lower the quality.
    [DefaultSettingValue("False")]
    [ApplicationScopedSetting]
    public bool IgnoreHighPreSequencingSignal
    {
        get
        {
            return ((bool)(this["IgnoreHighPreSequencingSignal"]));
        }
    }

    // Keep the warnings of ignored checks.
    [DefaultSettingValue("False")]
    [ApplicationScopedSetting]
    public bool SaveIgnoredWarnings
    {
        get
        {
            return ((bool)(this["SaveIgnoredWarnings"]));
        }
    }

    // Do not let a low template signal-to-noise ratio lower the quality.
    [DefaultSettingValue("False")]
    [ApplicationScopedSetting]
    public bool IgnoreLowSignalToNoiseRatio
    {
        get
        {
            return ((bool)(this["IgnoreLowSignalToNoiseRatio"]));
        }
    }

    // Do not let the baseline drift lower the quality.
    [DefaultSettingValue("False")]
    [ApplicationScopedSetting]
    public bool IgnoreInitialBaselineDrift
    {
        get
        {
            return ((bool)(this["IgnoreInitialBaselineDrift"]));
        }
    }

    // Do not let possible dispensation errors lower the quality.
    [DefaultSettingValue("False")]
    [ApplicationScopedSetting]
    public bool IgnorePossibleDispensationErrors
    {
        get
        {
            return ((bool)(this["IgnorePossibleDispensationErrors"]));
        }
    }

    // Do not let wide peaks lower the quality.
    [DefaultSettingValue("False")]
    [ApplicationScopedSetting]
    public bool IgnoreWidePeaks
    {
        get
        {
            return ((bool)(this["IgnoreWidePeaks"]));
        }
    }

    // The check and fail limits as pairs, and the curves as (multiplicity, value) points.

    public ValuePair<double, double> TemplateSNDeviationLimits
    {
        // Check limit first, fail limit second. The direction differs between pairs: here and for
        // NrOfReferencePeaks the fail default is below the check default, while for the SPF, score
        // and pattern pairs it is above.
        get { return new ValuePair<double, double>(TemplateSNDeviationCheckLimit, TemplateSNDeviationFailLimit); }
    }

    public ValuePair<double, double> PolymorphismSignalToNoiseLimits
    {
        get { return new ValuePair<double, double>(PolymorphismSignalToNoiseCheckLimit, PolymorphismSignalToNoiseFailLimit); }
    }

    /// <summary>
    /// RluCutoff defaults are check 10 and fail 5, so a lower mean scale factor is the worse one.
    /// </summary>
    public ValuePair<double, double> RluCutoffLimits
    {
        get { return new ValuePair<double, double>(RluCutoffCheckLimit, RluCutoffFailLimit); }
    }

    public ValuePair<double, double> PolymorphismSpfLimits
    {
        get { return new ValuePair<double, double>(PolymorphismSpfCheckLimit, PolymorphismSpfFailLimit); }
    }

    public ValuePair<double, double> SurroundingSpfLimits
    {
        get { return new ValuePair<double, double>(SurroundingSpfCheckLimit, SurroundingSpfFailLimit); }
    }

    public ValuePair<double, double> SurroundingScoreLimits
    {
        get { return new ValuePair<double, double>(SurroundingScoreCheckLimit, SurroundingScoreFailLimit); }
    }

    public ValuePair<double, double> NrOfReferencePeaksLimits
    {
        get { return new ValuePair<double, double>(NrOfReferencePeaksCheckLimit, NrOfReferencePeaksFailLimit); }
    }

    public ValuePair<double, double> ReferencePeakPatternLimits
    {
        get { return new ValuePair<double, double>(ReferencePeakPatternCheckLimit, ReferencePeakPatternFailLimit); }
    }

    /// <summary>
    /// QNorm defaults are check 0.05 and fail 0.1, so a higher residual share is the worse one.
    /// </summary>
    public ValuePair<double, double> QNormLimits
    {
        get { return new ValuePair<double, double>(QNormCheckLimit, QNormFailLimit); }
    }

    public ValuePair<double, double> QDropOffLimits
    {
        get { return new ValuePair<double, double>(QDropOffCheckLimit, QDropOffFailLimit); }
    }

    public ValuePair<double, double> SubstratePeaksLimits
    {
        get { return new ValuePair<double, double>(SubstratePeaksCheckLimit, SubstratePeaksFailLimit); }
    }

    public ValuePair<double, double> MeanPeakWidthLimits
    {
        get { return new ValuePair<double, double>(MeanPeakWidthCheckLimit, MeanPeakWidthFailLimit); }
    }

    public ValuePair<double, double> DispensationErrorLimits
    {
        get { return new ValuePair<double, double>(DispensationErrorCheckLimit, DispensationErrorFailLimit); }
    }

    public ValuePair<double, double> MissingPeaksInCycleLimits
    {
        get { return new ValuePair<double, double>(MissingPeaksInCycleCheckLimit, MissingPeaksInCycleFailLimit); }
    }

    public ValuePair<double, double> OverallBaselineDriftLimits
    {
        get { return new ValuePair<double, double>(OverallBaselineDriftCheckLimit, OverallBaselineDriftFailLimit); }
    }

    // The pattern (SPF) limits at the pattern stringency level.
    public ValuePair<double, double> PatternDeviationLimits
    {
        get
        {
            // Scales the surrounding SPF limits, not the polymorphism SPF limits. Example: a
            // factor of 1.2 turns the defaults 1.0 and 1.5 into 1.2 and 1.8.
            double factor = PatternStringencyFactors[(int)PatternDeviationStringencyLevel];
            return new ValuePair<double, double>(SurroundingSpfCheckLimit * factor, SurroundingSpfFailLimit * factor);
        }
    }

    // The normalization (template S/N) limits at the normalization stringency level.
    public ValuePair<double, double> NormalizationDeviationLimits
    {
        get
        {
            // Example: a factor of 0.9 turns the defaults 10 and 6 into 9 and 5.4.
            double factor = NormalizationStringencyFactors[(int)NormalizationDeviationStringencyLevel];
            return new ValuePair<double, double>(TemplateSNDeviationCheckLimit * factor, TemplateSNDeviationFailLimit * factor);
        }
    }

    /// <summary>
    /// The public CompressionCurves property holds plain values, and the provider interfaces get
    /// them as (multiplicity, value) points. Each access builds a new list, so changes to that list
    /// are not written back to the settings.
    /// </summary>
    List<KeyValuePair<int, double>> ICompensateTheoreticalHistogramDefaultParameterProvider.CompressionCurves
    {
        get { return ToCurve(CompressionCurves); }
    }

    List<KeyValuePair<int, double>> IPolymorphismCalculationDefaultParameterProvider.CompressionCurves
    {
        get { return ToCurve(CompressionCurves); }
    }

    /// <summary>
    /// Tolerance curves are converted the same way as the compression curve.
    /// </summary>
    List<KeyValuePair<int, double>> IVariablePositionCalculateQualityDefaultParameterProvider.LowerPeakErrorToleranceCurves
    {
        get { return ToCurve(LowerPeakErrorToleranceCurves); }
    }

    List<KeyValuePair<int, double>> IVariablePositionCalculateQualityDefaultParameterProvider.HigherPeakErrorToleranceCurves
    {
        get { return ToCurve(HigherPeakErrorToleranceCurves); }
    }

    // A curve setting holds the values at multiplicity 0, 1, 2, ... and, last, at multiplicity 1000.
    private static List<KeyValuePair<int, double>> ToCurve(List<double> values)
    {
        // Example: the seven default compression values become (0, 0), (1, 1), (2, 1.93), (3,
        // 2.79), (4, 3.58), (5, 4.3) and (1000, 860). A single value becomes one point at 1000,
        // which is too few for interpolation. An empty list gives an empty curve.
        List<KeyValuePair<int, double>> curve = new List<KeyValuePair<int, double>>();
        for (int i = 0; i < values.Count; i++)
        {
            // Only the last value is keyed at 1000. All others are keyed by their position, so
            // values must be listed without gaps from multiplicity 0.
            curve.Add(new KeyValuePair<int, double>(i < values.Count - 1 ? i : 1000, values[i]));
        }
        return curve;
    }
  }
}
