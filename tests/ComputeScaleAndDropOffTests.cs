/*
 * Tests the scale and drop-off step on a well whose peaks mix the C and the T allele half and
 * half. With the fifth TestWell argument at 5, it expects a template scale factor of 50 and a
 * drop-off that falls by 0.02 per dispensation, both put on every dispensation. With that argument
 * at 1000, it expects the step to throw.
 */
using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Exceptions;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class ComputeScaleAndDropOffTests
    {
        // A C/T SNP (dispensations 3 and 4, a constant-sum region) between constant peaks, the TT a 2-mer.
        private const string Sequence = "ACGC/TAGTTCA";
        private const string Order = "ACGCTAGTCA";

        /// <summary>
        /// Builds peaks for Order from equal parts of the C and the T template, at the given scale
        /// and drop-off.
        /// </summary>
        private static double[] HalfAndHalf(double scale, double dropOff)
        {
            return TestWell.MixPeaks(Order, scale, dropOff,
                new KeyValuePair<string, double>("ACGCAGTTCA", 0.5), new KeyValuePair<string, double>("ACGTAGTTCA", 0.5));
        }

        [Fact]
        public void ScaleFactorAndDropOffOfTheMeasuredPeaksAreFoundAndSetOnEachDispensation()
        {
            var well = new TestWell(Sequence, Order, HalfAndHalf(50, 0.02), 5).RunToScale();

            Assert.Equal(50, well.Scale.TemplateScaleFactor, 6);
            Assert.Equal(Order.Length, well.Scale.DropOff.Length);
            for (int i = 0; i < Order.Length; i++)
            {
                // Worked example: at i = 9 the drop-off is 1 - 0.18 = 0.82, and the scale factor
                // is 50 × 0.82 = 41.
                Assert.Equal(1 - 0.02 * i, well.Scale.DropOff[i], 6);
                Assert.Equal(50 * (1 - 0.02 * i), well.Scale.CompensatedTheoreticalHistogram[i].GetScaleFactor(), 6);
            }
            Assert.Equal(50, well.Scale.CompensatedTheoreticalHistogram.TemplateScaleFactor, 6);
        }

        [Fact]
        public void PeaksAllBelowTheRealPeakLevelLeaveNothingToScaleBy()
        {
            var well = new TestWell(Sequence, Order, HalfAndHalf(50, 0.02), 1000);

            // Only the fifth TestWell argument differs from the passing test. The step's failure
            // surfaces as an AnalysisException carrying this fixed message.
            var ex = Assert.Throws<AnalysisException>(() => well.RunToScale());
            Assert.Equal(ExceptionMessages.MatlabExceptionInCompScaleAndDropoff, ex.Message);
        }
    }
}
