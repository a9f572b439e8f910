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
            Assert.Equal(new[] { 0.9, 1.0, 1.1 }, application.NormalizationStringencyFactors);
            Assert.Equal(new[] { 1.2, 1.0, 0.8 }, application.PatternStringencyFactors);
            Assert.Equal(StringencyValue.Normal, application.PatternDeviationStringencyLevel);

            var quality = new VariablePositionCalculateQualityParameters(application);
            Assert.Equal(new ValuePair<double, double>(10, 6), quality.TemplateSNDeviationLimits);
            Assert.Equal(new ValuePair<double, double>(0.03, 0.10), quality.ReferencePeakPatternLimits);
        }

        [Fact]
        public void CompressionCurveSettingIsReadAsPointsWithTheLastAtMultiplicity1000()
        {
            var compensate = new CompensateTheoreticalHistogramParameters(VarPosApplicationScopedParameters.Value);
            var polymorphism = new PolymorphismCalculationParameters(VarPosApplicationScopedParameters.Value);

            Assert.Equal(1.93, compensate.Compress(2), 6);
            Assert.Equal(2.79, polymorphism.Compress(3), 6);
            Assert.Equal(4.3 + (860 - 4.3) / 995, compensate.Compress(6), 6);
        }
    }
}
