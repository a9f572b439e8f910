/*
 * Tests the polymorphism calculation on wells built from known mixes of templates. Each allele's
 * frequency must come back within 0.02 of its share, and the ideal and normalized mixed histograms
 * must match the mix. A region without peaks, or a noisy well, must FAIL with the warning that
 * fits. A polymorphism left out of the analysis must get no result. Calculate runs the step on the
 * compensated histogram from the scale step.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Utils;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class PolymorphismCalculationTests
    {
        private const string Snp = "CTGAC/TTACGA";
        private const string SnpOrder = "CTGACTACGA";

        /// <summary>
        /// Single throws unless the resulting histogram holds exactly one out-of-phase region.
        /// </summary>
        private static OutOfPhaseRegion Calculate(TestWell well, bool useHomopolymerCalculation = false)
        {
            var parameters = new PolymorphismCalculationParameters(VarPosApplicationScopedParameters.Value);
            parameters.UseAlternativeHomopolymerFrequencyCalculation = useHomopolymerCalculation;
            var inData = new PolymorphismCalculationInData(well.Scale.CompensatedTheoreticalHistogram, well);
            return PolymorphismCalculationAnalysis.Calculate(inData, parameters).TheoreticalHistogram.Regions.OfType<OutOfPhaseRegion>().Single();
        }

        private static Polymorphism Poly(OutOfPhaseRegion region)
        {
            return region.Sequence.SubSequences.OfType<Polymorphism>().First();
        }

        private static double[] SnpPeaks()
        {
            // A mix of 30% C allele and 70% T allele, at scale 50 and drop-off 0.005.
            return TestWell.MixPeaks(SnpOrder, 50, 0.005, new KeyValuePair<string, double>("CTGACTACGA", 0.3), new KeyValuePair<string, double>("CTGATTACGA", 0.7));
        }

        /// <summary>
        /// A SNP, an in-del, three alleles (the simplex fit) and a SNP next to a homopolymer (the variable-base route):
        /// each allele gets its fraction of the mix, and the mixed histograms are the mix of the ideal and the measured peaks.
        /// </summary>
        [Theory]
        [InlineData(Snp, SnpOrder, false, "C:CTGACTACGA:0.3", "T:CTGATTACGA:0.7")]
        [InlineData("CT[TA/-]GGCATC", "CTAGCATC", false, "TA:CTTAGGCATC:0.3", ":CTGGCATC:0.7")]
        [InlineData("CTGAC/T/GTACGA", "CTGACGTACGA", false, "C:CTGACTACGA:0.2", "T:CTGATTACGA:0.3", "G:CTGAGTACGA:0.5")]
        [InlineData("CTGAAAA/GTCAG", "CTGAGTCAG", true, "A:CTGAAAATCAG:0.3", "G:CTGAAAGTCAG:0.7")]
        public void FindsTheFrequenciesOfAMix(string sequence, string order, bool useHomopolymerCalculation, params string[] mix)
        {
            // Each mix entry reads allele:template:fraction. A deleted allele has an empty name,
            // so ":CTGGCATC:0.7" gives the frequency key "".
            var alleles = mix.Select(m => m.Split(':')).ToArray();
            // InvariantCulture makes "0.3" parse the same under any locale.
            var templates = alleles.Select(a => new KeyValuePair<string, double>(a[1], double.Parse(a[2], CultureInfo.InvariantCulture))).ToArray();
            var well = new TestWell(sequence, order, TestWell.MixPeaks(order, 50, 0.005, templates), 1.0).RunToScale();

            var region = Calculate(well, useHomopolymerCalculation);

            var result = Poly(region).AnalysisResult;
            var frequencies = result.Frequencies.ToDictionary(f => f.Key, f => f.Value);
            Assert.Equal(alleles.Length, frequencies.Count);
            for (int i = 0; i < alleles.Length; i++)
            {
                Assert.InRange(frequencies[alleles[i][0]], templates[i].Value - 0.02, templates[i].Value + 0.02);
            }
            int start = region.GetDispensationStartPosition();
            for (int k = 0; k < region.Length; k++)
            {
                // The expected ideal peak is the sum of each fraction times that template's ideal
                // peak at global position start + k. For example, a dispensation where the C
                // template has 1 and the T template 0 expects 0.3 × 1 + 0.7 × 0 = 0.3.
                double ideal = templates.Sum(t => t.Value * new TheoreticalAlternative(order, t.Key)[start + k]);
                Assert.Equal(ideal, result.ResultCombination[k], 1);
                // The normalized combination must lie within one unit of the measured signal at
                // the same global dispensation.
                Assert.InRange(result.NormalizedResultCombination[k], well.SignalValues[start + k] - 1, well.SignalValues[start + k] + 1);
            }
        }

        /// <summary>
        /// No peaks in the region (not analyzable) or a weak template (insufficient data): FAIL with the warning that says why.
        /// </summary>
        [Theory]
        [InlineData(1.0, true)]
        [InlineData(20.0, false)]
        public void UnanalyzablePolymorphismFails(double noise, bool silenceRegion)
        {
            var peaks = SnpPeaks();
            if (silenceRegion)
            {
                // Indexes 4 and 5 of SnpOrder are the C and the T dispensations that read the SNP,
                // so zeroing them removes its signal.
                peaks[4] = peaks[5] = 0;
            }

            // Apart from the zeroed peaks, only the fourth TestWell argument differs: 1.0 or 20.0.
            var quality = Poly(Calculate(new TestWell(Snp, SnpOrder, peaks, noise).RunToScale())).AnalysisResult.Quality;

            Assert.Equal(Quality.FAIL, quality.Quality);
            // Single also requires that exactly one warning was raised.
            Assert.Equal(silenceRegion ? AnalysisWarningMessages.FailedRLUValue : AnalysisWarningMessages.FailedTemplateSN, quality.Warnings.Single().Message);
        }

        [Fact]
        public void PolymorphismNotToAnalyzeGetsNoResult()
        {
            // An empty index array marks no polymorphism for analysis, so the step leaves
            // AnalysisResult null.
            var well = new TestWell(Snp, SnpOrder, SnpPeaks(), 1.0).RunToScale(new ParseSequenceParameters { AnalyzePolymorphismIndexes = new int[0] });

            Assert.Null(Poly(Calculate(well)).AnalysisResult);
        }
    }
}
