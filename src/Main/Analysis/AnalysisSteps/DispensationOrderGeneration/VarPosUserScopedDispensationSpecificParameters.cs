using System.Configuration;
using System.Threading;
using Sellezo.PyroSmart;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram;
using Sellezo.PyroSmart.Exceptions;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.MatlabWrapper;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateExperimentalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    /// <summary>
    /// Custom Application Settings implementation that stores settings for the logged on user (as opposed to
    /// for the local machine) in a file in the %AppData% directory
    /// </summary>

    [SettingsGroupNameAttribute("VarPosUserScopedDispensationSpecificParameters"), SettingsProvider(typeof(LocalFileSettingsProvider))]
    public class VarPosUserScopedDispensationSpecificParameters : ApplicationSettingsBase
    {
        #region Singleton Pattern
        private static object _syncObject = new object();
        private static VarPosUserScopedDispensationSpecificParameters _value;
        #endregion Singleton Pattern

        public static VarPosUserScopedDispensationSpecificParameters Value
        {
            get
            {
                if (_value == null)
                {
                    Monitor.Enter(_syncObject);
                    if (_value == null)
                    {
                        try //put in try/finally to ensure Exit happens
                        {
                            _value = new VarPosUserScopedDispensationSpecificParameters();
                        }
                        finally
                        {
                            Monitor.Exit(_syncObject);
                        }
                    }
                }

                return _value;
            }
        }
        [DefaultSettingValueAttribute("1")]
        [UserScopedSettingAttribute()]
        public int ShortestDistanceBetweenBlanks
        {
            get
            {
                return ((int)(this["ShortestDistanceBetweenBlanks"]));
            }
            set
            {
                this["ShortestDistanceBetweenBlanks"] = value;
            }
        }
        [UserScopedSettingAttribute()]
        [DefaultSettingValueAttribute("TAG")]
        public string PreferredForwardBlankOrder
        {
            get
            {
                return ((string)(this["PreferredForwardBlankOrder"]));
            }
            set
            {
                this["PreferredForwardBlankOrder"] = value;
            }
        }
        [DefaultSettingValueAttribute("ATC")]
        [UserScopedSettingAttribute()]
        public string PreferredReverseBlankOrder
        {
            get
            {
                return ((string)(this["PreferredReverseBlankOrder"]));
            }
            set
            {
                this["PreferredReverseBlankOrder"] = value;
            }
        }

        [DefaultSettingValueAttribute("5")]
        [UserScopedSettingAttribute()]
        public int MinimalNumberOfConstantPeaks
        {
            get
            {
                return ((int)(this["MinimalNumberOfConstantPeaks"]));
            }
            set
            {
                this["MinimalNumberOfConstantPeaks"] = value;
            }
        }
        [UserScopedSettingAttribute()]
        [DefaultSettingValueAttribute("3")]
        public int MaximalNumberOfTrailingConstantPeaks
        {
            get
            {
                return ((int)(this["MaximalNumberOfTrailingConstantPeaks"]));
            }
            set
            {
                this["MaximalNumberOfTrailingConstantPeaks"] = value;
            }
        }
    }
}
