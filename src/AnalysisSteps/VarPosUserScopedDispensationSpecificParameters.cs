/*
 * Keeps the dispensation-order generation defaults as per-user application settings, read and
 * written through the settings base class indexer and stored by the local file settings provider.
 * Callers reach one shared instance through Value, which creates it lazily under a lock on first
 * use. Each property maps to a stored entry of the same name. When the user has stored nothing,
 * the property falls back to its DefaultSettingValue string, converted to the property type.
 * Assigned values stay in memory until the base class Save method writes them.
 */
using System.Configuration;
using System.Threading;
using Sellezo.PyroSmart;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram;
using Sellezo.PyroSmart.Exceptions;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    /// <summary>
    /// Custom Application Settings implementation that stores settings for the logged on user (as opposed to
    /// for the local machine) in a file in the %AppData% directory
    /// </summary>

    [SettingsGroupNameAttribute("VarPosUserScopedDispensationSpecificParameters"), SettingsProvider(typeof(LocalFileSettingsProvider))]
    public class VarPosUserScopedDispensationSpecificParameters : ApplicationSettingsBase, IDispensationOrderGenerationDefaultParameterProvider
    {
        #region Singleton Pattern
        /// <summary>
        /// The lock is taken only while the shared instance is being created; it never guards the
        /// settings reads and writes themselves.
        /// </summary>
        private static object _syncObject = new object();
        /// <summary>
        /// Stays null until the first read of Value.
        /// </summary>
        private static VarPosUserScopedDispensationSpecificParameters _value;
        #endregion Singleton Pattern

        public static VarPosUserScopedDispensationSpecificParameters Value
        {
            get
            {
                // Fast path: once the instance exists, the lock is skipped entirely.
                if (_value == null)
                {
                    Monitor.Enter(_syncObject);
                    // Checked again under the lock because another thread may have created the
                    // instance between the first check and Monitor.Enter; without this check two
                    // instances could be built.
                    if (_value == null)
                    {
                        // If the constructor throws, the finally block still releases the lock and
                        // _value stays null, so the next read of Value tries again.
                        try //put in try/finally to ensure Exit happens
                        {
                            _value = new VarPosUserScopedDispensationSpecificParameters();
                        }
                        finally
                        {
                            Monitor.Exit(_syncObject);
                        }
                    }
                    else
                    {
                        // Another thread created the instance first, so the lock is released here;
                        // the finally above covers only the creating branch.
                        Monitor.Exit(_syncObject);
                    }
                }

                return _value;
            }
        }
        /// <summary>
        /// When no user value is stored, the default string is converted to the property type, so
        /// "1" becomes the int 1.
        /// </summary>
        [DefaultSettingValueAttribute("1")]
        [UserScopedSettingAttribute()]
        public int ShortestDistanceBetweenBlanks
        {
            get
            {
                // The indexer key must equal the property name; a misspelled key fails at run
                // time, not at compile time. The cast unboxes the stored object back to int.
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
                // Returned exactly as stored, with no change to case or length.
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
                // Read the same way as the forward order, but from its own entry, so the two
                // orders can be set independently.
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
            // Assigning changes only the in-memory value until Save is called on the instance.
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

        // Highest multiplicity of a peak that counts as a reference peak.
        [DefaultSettingValueAttribute("2")]
        [UserScopedSettingAttribute()]
        public int MaxReferencePeakMultiplicity
        {
            get
            {
                // As with every int getter here, the cast relies on the entry holding an int,
                // which the typed setter guarantees for values assigned through it.
                return ((int)(this["MaxReferencePeakMultiplicity"]));
            }
            set
            {
                this["MaxReferencePeakMultiplicity"] = value;
            }
        }

        // Multiplicity from which a homopolymer is dispensed twice.
        [DefaultSettingValueAttribute("5")]
        [UserScopedSettingAttribute()]
        public int MinPeakMultiplicityForDoubleDispensation
        {
            get
            {
                return ((int)(this["MinPeakMultiplicityForDoubleDispensation"]));
            }
            set
            {
                this["MinPeakMultiplicityForDoubleDispensation"] = value;
            }
        }

        // Most alleles that may be out of phase at the same time.
        [DefaultSettingValueAttribute("4")]
        [UserScopedSettingAttribute()]
        public int MaxNrOfOutOfPhaseAlleles
        {
            get
            {
                return ((int)(this["MaxNrOfOutOfPhaseAlleles"]));
            }
            set
            {
                this["MaxNrOfOutOfPhaseAlleles"] = value;
            }
        }

        // Dispensation order length from which a warning is given.
        [DefaultSettingValueAttribute("40")]
        [UserScopedSettingAttribute()]
        public int DispensationOrderLengthWarningLimit
        {
            get
            {
                return ((int)(this["DispensationOrderLengthWarningLimit"]));
            }
            set
            {
                this["DispensationOrderLengthWarningLimit"] = value;
            }
        }

        // Length of an out-of-phase stretch from which a warning is given.
        [DefaultSettingValueAttribute("6")]
        [UserScopedSettingAttribute()]
        public int LongOutOfPhaseStretchLimit
        {
            get
            {
                return ((int)(this["LongOutOfPhaseStretchLimit"]));
            }
            set
            {
                this["LongOutOfPhaseStretchLimit"] = value;
            }
        }

        // Number of differing dispensations from which a long in-del stops the generation early.
        [DefaultSettingValueAttribute("5")]
        [UserScopedSettingAttribute()]
        public int NrOfUniqueDispensationInLongInDels
        {
            get
            {
                // A user who never assigns this reads the default of 5.
                return ((int)(this["NrOfUniqueDispensationInLongInDels"]));
            }
            set
            {
                this["NrOfUniqueDispensationInLongInDels"] = value;
            }
        }

        // Number of variable dispensations of an in-del from which a warning is given.
        [DefaultSettingValueAttribute("4")]
        [UserScopedSettingAttribute()]
        public int InDelHomopolymerWarningLimit
        {
            get
            {
                return ((int)(this["InDelHomopolymerWarningLimit"]));
            }
            set
            {
                this["InDelHomopolymerWarningLimit"] = value;
            }
        }
    }
}
