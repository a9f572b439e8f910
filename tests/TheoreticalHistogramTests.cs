/*
 * Tests the histogram steps from parsing onward: building the theoretical histogram, compensating
 * it, marking which peaks are used, and checking constraints. The Create helpers run ParseSequence
 * and then CreateTheoreticalHistogram with the application-scoped defaults. Each test encodes what
 * it checks (region kinds, peaks, flags, constraint areas) as a compact string and compares that
 * with an expected literal.
 */
using System.Linq;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Analysis.Structures;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class TheoreticalHistogramTests
    {
        /// <summary>
        /// The parsed sequence is passed out so a test can check that the histogram points back to
        /// these same Polymorphism objects. Both steps get the defaults explicitly, whereas
        /// TestWell.RunToScale uses their parameterless constructors.
        /// </summary>
        private static TheoreticalHistogram Create(TestWell well, out Sequence parsed)
        {
            var defaults = VarPosApplicationScopedParameters.Value;
            parsed = ParseSequenceAnalysis.Calculate(new ParseSequenceInData(well), new ParseSequenceParameters(defaults)).ParsedS2A;
            return CreateTheoreticalHistogramAnalysis.Calculate(new CreateTheoreticalHistogramInData(well, parsed), new CreateTheoreticalHistogramParameters(defaults)).TheoreticalHistogram;
        }

        private static TheoreticalHistogram Create(string sequence, string dispOrder)
        {
            Sequence parsed;
            // The peaks are all zero and the noise is 1, because only the sequence and the
            // dispensation order shape the histogram.
            return Create(new TestWell(sequence, dispOrder, new double[dispOrder.Length], 1), out parsed);
        }

        private static string Flags(bool[] flags)
        {
            // Turns flags into a string, so { false, true, true } becomes "011".
            return string.Concat(flags.Select(f => f ? "1" : "0"));
        }

        // Regions (I in phase, C constant sum, V variable sum), the alternatives' peaks per dispensation, and the
        // variable positions = incorporated bases of each alternative of the out-of-phase region. Out of phase: after
        // (GCATA), before only (AT/T), at the start (A/-); variable in phase (AA/A); back in phase inside a piece (AG/CG).
        [Theory]
        [InlineData("GC/TTA", "GCTA", "ICI", "1,1|0,1|2,1", "C=CT|T=TT")]
        [InlineData("GC/TTA", "GCATA", "ICI", "1,1|0,0|0,1|2,1", "C=CT|T=TT")]
        [InlineData("CT[TA/-]GG", "CTAG", "IVI", "1,2|1,1|0,2", "TA=TTA|=T")]
        [InlineData("[A/-]CA", "ACA", "VI", "1|0,1,1", "A=A|=")]
        [InlineData("C[AT/T]G", "CATG", "IVI", "1,1|0,1|1,1", "AT=AT|T=T")]
        [InlineData("C[AA/A]G", "CAG", "IVI", "1,2|1,1", "AA=AA|A=A")]
        [InlineData("[AG/CG]T", "ACGT", "CI", "1|0,0|1,1,1", "AG=A|CG=C")]
        public void CreateTheoreticalHistogram_SimulatesEveryAlleleCombination(string sequence, string dispOrder, string kinds, string peaks, string alternatives)
        {
            Sequence parsed;
            TheoreticalHistogram histogram = Create(new TestWell(sequence, dispOrder, new double[dispOrder.Length], 1), out parsed);

            // One letter per region; any other region type shows up as "?" so that a mismatch can
            // be seen in the failure message.
            Assert.Equal(kinds, string.Concat(histogram.Regions.Select(r => r is InPhaseRegion ? "I" : r is ConstantSumRegion ? "C" : r is VariableSumRegion ? "V" : "?")));
            // At each dispensation the alternatives' peaks are joined by "|", and the
            // dispensations are joined by ",". For GC/TTA on GCTA, "1,1|0,1|2,1" reads G 1, C 1 or
            // 0, T 1 or 2, A 1.
            Assert.Equal(peaks, string.Join(",", histogram.Regions.SelectMany(r => Enumerable.Range(0, r.Length).Select(k => string.Join("|", r.TheoreticalAlternatives.Select(a => a[k]))))));
            Assert.Equal(dispOrder, histogram.GetDispensationOrder());
            // Single fails unless each case has exactly one out-of-phase region.
            OutOfPhaseRegion region = histogram.Regions.OfType<OutOfPhaseRegion>().Single();
            // Each entry is an alternative's VariablePositions, then "=", then the allele at the
            // same index. For a deletion both sides are empty, as in "=".
            Assert.Equal(alternatives, string.Join("|", region.TheoreticalAlternatives.Select((a, i) => a.VariablePositions + "=" + region.Alleles[i])));
            // Same checks identity: the region holds the parsed Polymorphism itself, not an equal
            // copy.
            Assert.Same(parsed.SubSequences.OfType<Polymorphism>().Single(), region.Sequence.SubSequences.OfType<Polymorphism>().Single());
        }

        [Fact]
        public void CompensateTheoreticalHistogram_CompensatesACloneOfTheIdealHistogram()
        {
            // On GCTA, dispensation 3 (A) is a double peak of height 2 in every alternative.
            TheoreticalHistogram ideal = Create("GC/TTAA", "GCTA");
            var parameters = new CompensateTheoreticalHistogramParameters(VarPosApplicationScopedParameters.Value);

            TheoreticalHistogram compensated = CompensateTheoreticalHistogramAnalysis.Calculate(new CompensateTheoreticalHistogramInData(ideal), parameters).CompensatedTheoreticalHistogram;

            // The ideal 2 is compressed and then divided by the A-peak factor because dispensation
            // 3 is an A. Precision is 9 decimal places.
            Assert.Equal(parameters.Compress(2) / parameters.APeakAdjustmentFactor, compensated[3].GetCompensatedIntensity(), 9);
            Assert.Equal(compensated[3].GetCompensatedIntensity(), ((OutOfPhaseRegion)compensated.Regions[1]).GetQualityWindowPeaks(null, 1, 1).Single().GetCompensatedIntensity());
            // The compression factor is the compressed height over the ideal one. The T allele has
            // a 2 at region position 1, so the factor is Compress(2) / 2.
            Assert.Equal(parameters.Compress(2) / 2, compensated.Regions[1].TheoreticalAlternatives[1].GetCompressionFactor(1), 9);
            // The ideal histogram still reads 2 and a factor of 1, which shows that compensation
            // worked on a clone.
            Assert.Equal(2, ideal[3].GetCompensatedIntensity());
            Assert.Equal(1, ideal.Regions[1].TheoreticalAlternatives[1].GetCompressionFactor(1));
        }

        // G4 is above MaxPeakHeight, the T at 2 is not a real peak; only two constant peaks follow the SNP, so the
        // window takes one before it.
        [Fact]
        public void DetermineUseOfPeaks_MarksScalePeaksAndTheQualityWindow()
        {
            // The dispensations G A T C G A T C G give G 4, A 1, T 1, C 1, G 1, then the A/T SNP
            // at 5 and 6, then C and G. The T peak at 2 is 0, under the noise of 0.5.
            var well = new TestWell("GGGGATCGA/TCG", "GATCGATCG", new double[] { 1, 1, 0, 1, 1, 1, 1, 1, 1 }, 0.5);
            Sequence parsed;
            TheoreticalHistogram histogram = Create(well, out parsed);

            DetermineUseOfPeaksResult result = DetermineUseOfPeaksAnalysis.Calculate(new DetermineUseOfPeaksInData(histogram, well), new DetermineUseOfPeaksParameters(VarPosApplicationScopedParameters.Value));

            // The scale peaks leave out the G4 at 0, the weak T at 2 and the variable peaks 5 and
            // 6. The window is 4, 7 and 8, and the span covers 4 through 8.
            Assert.Equal("010110011", Flags(result.ScalePeaks));
            Assert.Equal("000010011", Flags(result.QualityPeaks));
            Assert.Equal("000011111", Flags(result.AllPeaksWithinAndBetweenQWins));
        }

        // Regions of GCTACTAG on GC/TTAC[TA/-]GG: G | CT (SNP) | A | CTA (in-del, 2 variable peaks) | G; 4 constant peaks.
        [Fact]
        public void Constraints_PassWithinTheirLimitsAndReportPastThem()
        {
            TheoreticalHistogram histogram = Create("GC/TTAC[TA/-]GG", "GCTACTAG");

            // A limit of 8 passes. A limit of 6 flags the area "6+2", which is the two
            // dispensations past it.
            AssertConstraint(histogram, new DispensationOrderLengthConstraint(8), new DispensationOrderLengthConstraint(6), true, AnalysisWarningMessages.LongDispOrderWarning + " (8 bases).", "6+2");
            // "1+2" is the SNP region, which starts at 1 and is 2 long.
            AssertConstraint(histogram, new OutOfPhaseLengthConstraint(2), new OutOfPhaseLengthConstraint(1), true, AnalysisWarningMessages.LongOutOfPhaseStretch, "1+2");
            // "4+3" is the in-del region CTA.
            AssertConstraint(histogram, new InDelOutOfPhaseLengthConstraint(2), new InDelOutOfPhaseLengthConstraint(1), true, AnalysisWarningMessages.LongInDelOutOfPhaseStretch, "4+3");
            // With 4 constant peaks, a requirement of 5 gives an error rather than a warning, with
            // an empty message suffix and no areas.
            AssertConstraint(histogram, new NrOfConstantPeaksConstraint(4), new NrOfConstantPeaksConstraint(5), false, AnalysisWarningMessages.RefPeaksConstraintError, "");
        }

        /// <summary>
        /// `within` must pass and leave a null result. `past` must fail with a ConstraintWarning or
        /// ConstraintError carrying the given message and areas, each written as "start+length" and
        /// joined by ";".
        /// </summary>
        private static void AssertConstraint(TheoreticalHistogram histogram, IConstraint<TheoreticalHistogram> within, IConstraint<TheoreticalHistogram> past,
            bool warning, string message, string areas)
        {
            ConstraintResult result;
            Assert.True(within.Validate(histogram, out result));
            Assert.Null(result);
            Assert.False(past.Validate(histogram, out result));
            Assert.IsType(warning ? typeof(ConstraintWarning) : typeof(ConstraintError), result);
            Assert.Equal(message, result.Message);
            Assert.Equal(areas, string.Join(";", result.Areas.Select(a => a.Start + "+" + a.Length)));
        }
    }
}
