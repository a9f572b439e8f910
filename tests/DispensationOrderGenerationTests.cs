using System.Linq;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Exceptions;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class DispensationOrderGenerationTests
    {
        /// <summary>
        /// Thresholds below are read from these parameters rather than hard-coded, so the tests
        /// follow the settings.
        /// </summary>
        private static readonly DispensationOrderGenerationParameters Parameters = new DispensationOrderGenerationParameters(VarPosUserScopedDispensationSpecificParameters.Value);

        private static DispensationOrderGenerationResult Generate(Sequence sequence)
        {
            return VariablePositionDispensationOrderGenerationAnalysis.Calculate(new DispensationOrderGenerationInData(sequence), Parameters);
        }

        /// <summary>
        /// The order starts with a blank and reads every polymorphism in an out-of-phase region with a variable peak:
        /// a SNP, an in-del, two SNPs, alleles that begin alike (out of phase once the common base is read) and an
        /// in-del at the start (alleles out of phase before the first dispensation).
        /// </summary>
        [Theory]
        [InlineData("ACGTAC/TGATCAGT")]
        [InlineData("CTAGC[TA/-]GGACTTGCA")]
        [InlineData("ACGTTGCA/GTCAGTTCAGACGTTGAC/TAGCATG")]
        [InlineData("AC[CT/CA]GTCAGT")]
        [InlineData("[-/A]CGTCAGT")]
        public void OrderReadsEveryPolymorphismAfterABlank(string text)
        {
            var sequence = new Sequence(text);

            var result = Generate(sequence);

            Assert.Empty(result.DispensationGeneretionMessages);
            var histogram = new TheoreticalHistogram(sequence, result.DispensationOrder);
            // Value2 is the maximum ideal intensity over the alleles. A maximum of 0 means the
            // first dispensation is a blank for every allele.
            Assert.Equal(0, histogram[0].GetMinMaxIdealIntensity().Value2);
            foreach (var polymorphism in sequence.SubSequences.OfType<Polymorphism>())
            {
                // Each polymorphism must lie in an out-of-phase region that has at least one
                // non-constant dispensation.
                Assert.Contains(histogram.Regions.OfType<OutOfPhaseRegion>(), region => region.Sequence.SubSequences.Contains(polymorphism) && region.Any(dispensation => !dispensation.IsConstantPeak()));
            }
        }

        /// <summary>
        /// A run as long as MinPeakMultiplicityForDoubleDispensation is dispensed twice, a shorter one once.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(-1, false)]
        public void LongRunIsDispensedTwice(int lengthOffset, bool twice)
        {
            // Offset 0 gives a run exactly at the minimum and -1 gives one base less. For example,
            // a minimum of 4 gives GGGG and GGG.
            var run = new string('G', Parameters.MinPeakMultiplicityForDoubleDispensation + lengthOffset);

            var result = Generate(new Sequence("ACT" + run + "AC/TGACTGCATC"));

            Assert.Equal(twice, result.DispensationOrder.Contains("GG"));
        }

        /// <summary>
        /// The order stops once MaximalNumberOfTrailingReferencePeaks reference peaks follow the last polymorphism; a
        /// longer run there is no reference peak.
        /// </summary>
        [Fact]
        public void OrderStopsAfterTheTrailingReferencePeaks()
        {
            var sequence = new Sequence("TCAGC/TGAAATCGACTGA");

            var histogram = new TheoreticalHistogram(sequence, Generate(sequence).DispensationOrder);

            // Only dispensations with a positive ideal intensity no higher than
            // MaxReferencePeakMultiplicity count as reference peaks. Longer runs are excluded.
            var trailing = histogram.Regions.Last().Count(dispensation => dispensation.GetIdealIntensity() > 0 && dispensation.GetIdealIntensity() <= Parameters.MaxReferencePeakMultiplicity);
            Assert.Equal(Parameters.MaximalNumberOfTrailingReferencePeaks, trailing);
        }

        /// <summary>
        /// A long in-del stops the order early, inside the in-del, only when another polymorphism follows it; alone
        /// it is read to its end and past.
        /// </summary>
        [Theory]
        [InlineData("ACGTCAGT[GATTACAGGTCCA/-]TTGACGTCAGTCA", true)]
        [InlineData("ACGTCAGT[GATTACAGGTCCA/-]TTGACGTCAGTCA[C/T]GATCAGT", false)]
        public void LongInDelStopsEarlyOnlyBeforeAnotherPolymorphism(string text, bool readsPastTheInDel)
        {
            var order = Generate(new Sequence(text)).DispensationOrder;

            // The peak sum counts the bases the order reads. The compared string is the prefix
            // plus the inserted allele, 8 + 13 = 21 bases.
            var basesRead = new TheoreticalAlternative(order, new Sequence(text).ToString()).GetPeakSum();
            Assert.Equal(readsPastTheInDel, basesRead > "ACGTCAGTGATTACAGGTCCA".Length);
        }

        [Fact]
        public void TooManyOutOfPhaseAllelesGiveAnError()
        {
            // Yields alleles TG, TTG, and so on, one more than MaxNrOfOutOfPhaseAlleles. Their
            // different lengths put them out of phase.
            var alleles = Enumerable.Range(1, Parameters.MaxNrOfOutOfPhaseAlleles + 1).Select(n => new string('T', n) + "G");

            string text = "ACG[" + string.Join("/", alleles) + "]CAGTCA";
            var result = Generate(new Sequence(text));

            Assert.Contains(AnalysisWarningMessages.OutOfPhaseDispOrderError, result.DispensationGeneretionMessages);
            // The same error surfaces twice: as a message from Calculate and as an exception from
            // GenerateDispOrder.
            var error = Assert.Throws<DispensationOrderException>(() => new VariablePositionDispensationOrderGenerationAnalysis().GenerateDispOrder(text, Parameters));
            Assert.Equal(AnalysisWarningMessages.OutOfPhaseDispOrderError, error.Message);
        }

        [Theory]
        [InlineData("TACGTGACTGAT", true)]
        [InlineData("TACGT", false)]
        public void ValidationRefusesTooFewReferencePeaks(string dispensationOrder, bool valid)
        {
            ConstraintError error;

            var isValid = new VariablePositionDispensationOrderGenerationAnalysis().ValidateDispOrder("ACGTAC/TGATCAGT", dispensationOrder, Parameters, out error);

            Assert.Equal(valid, isValid);
            // The error is null exactly when the order is valid.
            Assert.Equal(valid ? null : AnalysisWarningMessages.RefPeaksConstraintError, error == null ? null : error.Message);
        }
    }
}
