/*
 * Gives one lazily created settings object whose values are grouped under a named section and kept
 * by the local file settings provider; the Value getter uses double-checked locking so concurrent
 * first reads get the same instance.
 */
using System;
using System.Configuration;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps
{
    [SettingsGroupName("VarPosUserScopedAnalysisSpecificParameters")]
    [SettingsProvider(typeof(System.Configuration.LocalFileSettingsProvider))]
    public class VarPosUserScopedAnalysisSpecificParameters : ApplicationSettingsBase
    {
        private static VarPosUserScopedAnalysisSpecificParameters _value;
        private static object _syncObject = new Object();
        public static VarPosUserScopedAnalysisSpecificParameters Value
        {
            get
            {
                // Once the instance exists, reads skip the lock.
                if (_value == null)
                {
                    System.Threading.Monitor.Enter(_syncObject);
                    try
                    {
                        // Checked again inside the lock because another thread may have created it
                        // while this one waited.
                        if(_value == null)
                        {
                            _value = new VarPosUserScopedAnalysisSpecificParameters();
                        }
                    }
                    finally
                    {
                        // Runs even if the constructor throws, so the lock is released and a later
                        // read can retry.
                        System.Threading.Monitor.Exit(_syncObject);
                    }
                }
                return _value;
            }
        }

        public VarPosUserScopedAnalysisSpecificParameters()
            : base()
        {

        }
    }
}
