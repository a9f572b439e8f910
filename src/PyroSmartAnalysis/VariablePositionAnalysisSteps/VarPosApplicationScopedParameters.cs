using System;
using System.Collections.Generic;
using System.Configuration;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
  // ----------------------------------------------------------------------+
  // Class   : VarPosApplicationScopedParameters
  // Purpose : Application Scoped Parameters for the VarPos assay         |
  // ----------------------------------------------------------------------+
  [SettingsGroupName("VarPosApplicationScopedParameters")]
  [SettingsProvider(typeof(System.Configuration.LocalFileSettingsProvider))]
  public class VarPosApplicationScopedParameters : ApplicationSettingsBase
  {
    // The one and only instance of VarPosApplicationScopedParameters.
    static VarPosApplicationScopedParameters _value;

    // Object synchronization class.
    private static object _syncObject = new object();

    // Lazily creates the singleton instance
    public static VarPosApplicationScopedParameters Value {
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
            return ((List<double>)(this["PatternStringencyFactors"]));
        }
    } 


    [DefaultSettingValue("Normal")]
    [ApplicationScopedSetting]
    public StringencyValue NormalizationDeviationStringencyLevel
    {
        get
        {
            return ((StringencyValue)(this["NormalizationDeviationStringencyLevel"]));
        }
    }

    [DefaultSettingValue("Normal")]
    [ApplicationScopedSetting]
    public StringencyValue PatternDeviationStringencyLevel
    {
        get
        {
            return ((StringencyValue)(this["PatternDeviationStringencyLevel"]));
        }
    } 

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

    [DefaultSettingValue("<ArrayOfDouble xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><double>0.0</double><double>1.0</double><double>1.93</double><double>2.79</double><double>3.58</double><double>4.3</double><double>860</double></ArrayOfDouble>")]
    [ApplicationScopedSetting]
    public List<double> CompressionCurves
    {
        get
        {
            return ((List<double>)(this["CompressionCurves"]));
        }
    }
  }
}
