/*
 * Checks the defaults that step parameters read from the settings singletons, and the compression
 * curve the compensation and polymorphism steps share. It also checks that the Value getter of a
 * settings class releases its lock when it finds the value already made. The last test reaches the
 * private static fields _value and _syncObject by reflection, so renaming them breaks it.
 */
using System;
using System.Reflection;
using System.Threading;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality;
using Sellezo.PyroSmart.Utils;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class DefaultParametersTests
    {
        [Fact]
        public void StepParametersTakeTheDefaultsTheSettingsDeclare()
        {
            var application = VarPosApplicationScopedParameters.Value;

            Assert.Equal(3.0, new DetermineUseOfPeaksParameters(application).MaxPeakHeight);
            Assert.Equal(3.0, new ComputeScaleAndDropOffParameters(application).MaxPeakHeight);
            Assert.Equal(1, new DispensationOrderGenerationParameters(VarPosUserScopedDispensationSpecificParameters.Value).ShortestDistanceBetweenBlanks);
            // Both factor arrays are indexed by StringencyValue: Low, Normal, High. Normal is 1.0
            // in both, and the two arrays run in opposite directions.
            Assert.Equal(new[] { 0.9, 1.0, 1.1 }, application.NormalizationStringencyFactors);
            Assert.Equal(new[] { 1.2, 1.0, 0.8 }, application.PatternStringencyFactors);
            Assert.Equal(StringencyValue.Normal, application.PatternDeviationStringencyLevel);

            var quality = new VariablePositionCalculateQualityParameters(application);
            // ValuePair equality compares both values, so the order Value1, Value2 matters here.
            Assert.Equal(new ValuePair<double, double>(10, 6), quality.TemplateSNDeviationLimits);
            Assert.Equal(new ValuePair<double, double>(0.03, 0.10), quality.ReferencePeakPatternLimits);
        }

        [Fact]
        public void CompressionCurveSettingIsReadAsPointsWithTheLastAtMultiplicity1000()
        {
            var compensate = new CompensateTheoreticalHistogramParameters(VarPosApplicationScopedParameters.Value);
            var polymorphism = new PolymorphismCalculationParameters(VarPosApplicationScopedParameters.Value);

            // Multiplicities 2 and 3 hit curve points directly and give 1.93 and 2.79.
            Assert.Equal(1.93, compensate.Compress(2), 6);
            Assert.Equal(2.79, polymorphism.Compress(3), 6);
            // Multiplicity 6 falls between the point (5, 4.3) and the last point (1000, 860).
            // Linear interpolation gives 4.3 + 855.7 × 1 / 995 = 4.3 + 0.86 = 5.16.
            Assert.Equal(4.3 + (860 - 4.3) / 995, compensate.Compress(6), 6);

            // Without a provider both steps compress by the built-in curve.
            Assert.Equal(1.93, new CompensateTheoreticalHistogramParameters(null).Compress(2), 6);
            Assert.Equal(2.79, new PolymorphismCalculationParameters(null).Compress(3), 6);
        }

        /// <summary>
        /// A reader that waited for the lock while another thread created the settings must release the lock.
        /// </summary>
        [Fact]
        public void SettingsValueReleasesItsLockWhenAnotherThreadCreatedItFirst()
        {
            var type = typeof(VarPosUserScopedDispensationSpecificParameters);
            // Clearing this field later forces the getter onto its creating path.
            FieldInfo value = type.GetField("_value", BindingFlags.NonPublic | BindingFlags.Static);
            object syncObject = type.GetField("_syncObject", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            object created = VarPosUserScopedDispensationSpecificParameters.Value;
            var reader = new Thread(() => GC.KeepAlive(VarPosUserScopedDispensationSpecificParameters.Value));
            // While this thread holds the lock, the reader finds _value null and blocks on the
            // same monitor.
            lock (syncObject)
            {
                value.SetValue(null, null);
                reader.Start();
                // Waits until the reader is blocked, so that the value is restored only after the
                // reader has passed its first null check.
                while (reader.ThreadState != ThreadState.WaitSleepJoin)
                {
                    Thread.Sleep(1);
                }
                // Restoring the instance before the lock is released makes the reader, once inside
                // the lock, find the value already created.
                value.SetValue(null, created);
            }
            reader.Join();

            // A monitor still held by the ended reader thread cannot be entered here, so TryEnter
            // would return false after one second. Exit balances the successful enter.
            Assert.True(Monitor.TryEnter(syncObject, 1000));
            Monitor.Exit(syncObject);
        }
    }
}
