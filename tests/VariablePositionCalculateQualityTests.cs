using System;
using System.Collections.Generic;
using System.Linq;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CalculateQuality;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Utils;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class VariablePositionCalculateQualityTests
    {
        // A C/T SNP at dispensations 4 and 5; the quality window is the constant peaks 6, 7 and 8.
        private const string Snp = "CTGAC/TTACGA";
        private const string SnpOrder = "CTGACTACGA";

        /// <summary>
        /// Through the steps as the program joins them: clean peaks pass; a quality window peak a quarter of a single
        /// peak too high (past the surrounding SPF check limit, short of the fail limit) warns; a template signal 5.5
        /// times the real-peak level (analyzable, but below the template S/N fail limit 6) fails.
        /// </summary>
        [Theory]
        [InlineData(50, 1, 0, Quality.NONE, null)]
        [InlineData(50, 1, 0.25, Quality.WARNING, nameof(AnalysisWarningMessages.UncertainSurrSpf))]
        [InlineData(110, 20, 0, Quality.FAIL, nameof(AnalysisWarningMessages.FailedTemplateSN))]
        public void PolymorphismGetsTheWorstQualityAndTheWarnings(double scale, double noise, double windowPeakDeviation, Quality expected, string message)
        {
            // No drop-off, so every peak is the plain mix times the scale.
            var peaks = TestWell.MixPeaks(SnpOrder, scale, 0,
                new KeyValuePair<string, double>("CTGACTACGA", 0.3), new KeyValuePair<string, double>("CTGATTACGA", 0.7));
            // Dispensation 7 is a window peak. At scale 50, 0.25 adds 12.5, a quarter of a single
            // peak.
            peaks[7] += scale * windowPeakDeviation;
            var defaults = VarPosApplicationScopedParameters.Value;
            // Scale 110 over noise 20 gives the 5.5 template signal-to-noise ratio of the FAIL
            // case.
            var well = new TestWell(Snp, SnpOrder, peaks, noise).RunToScale();
            var analyzed = PolymorphismCalculationAnalysis.Calculate(new PolymorphismCalculationInData(well.Scale.CompensatedTheoreticalHistogram, well),
                new PolymorphismCalculationParameters(defaults)).TheoreticalHistogram;

            var result = VariablePositionCalculateQualityAnalysis.Calculate(
                new VariablePositionCalculateQualityInData(well, analyzed, well, well, well.Scale, well.UseOfPeaks),
                new VariablePositionCalculateQualityParameters(defaults));

            var region = result.TheoreticalHistogram.Regions.OfType<OutOfPhaseRegion>().Single();
            var quality = region.Sequence.SubSequences.OfType<Polymorphism>().First().AnalysisResult.Quality;
            Assert.Equal(expected, quality.Quality);
            if (message == null)
            {
                Assert.Empty(quality.Warnings);
            }
            else
            {
                // The warning name is resolved through the resource manager. StartsWith lets the
                // message carry text after the resource string.
                Assert.StartsWith(AnalysisWarningMessages.ResourceManager.GetString(message), Assert.Single(quality.Warnings).Message);
            }
        }

        [Fact]
        public void MissingAnalyzedHistogramIsNamed()
        {
            var well = new TestWell(Snp, SnpOrder, new double[SnpOrder.Length], 1);

            // The scale and peak-use arguments are null too, yet the exception names the
            // histogram, so it is checked before them.
            var error = Assert.Throws<ArgumentNullException>(() => new VariablePositionCalculateQualityInData(well, null, well, well, null, null));
            Assert.Equal("analyzedTheoreticalHistogram", error.ParamName);
        }

        /// <summary>
        /// FAIL past the fail limit, WARNING past the check limit, else NONE; past is above for high limits (check 1,
        /// fail 2) and below for low limits (check 10, fail 6); a value at a limit is not past it.
        /// </summary>
        [Theory]
        [InlineData(1.0, true, Quality.NONE)]
        [InlineData(1.5, true, Quality.WARNING)]
        [InlineData(2.0, true, Quality.WARNING)]
        [InlineData(2.5, true, Quality.FAIL)]
        [InlineData(10.0, false, Quality.NONE)]
        [InlineData(8.0, false, Quality.WARNING)]
        [InlineData(6.0, false, Quality.WARNING)]
        [InlineData(5.0, false, Quality.FAIL)]
        public void GetQualityComparesWithTheLimitsInTheWarningDirection(double value, bool warnForHighValues, Quality expected)
        {
            double checkLimit = warnForHighValues ? 1 : 10;
            double failLimit = warnForHighValues ? 2 : 6;

            // A value exactly at a limit is not past it: 2.0 with high limits stays WARNING, and
            // 6.0 with low limits stays WARNING.
            Assert.Equal(expected, CalculateQualityAnalysis.GetQuality(value, checkLimit, failLimit, warnForHighValues));
        }
    }
}
