using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Example;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    /// <summary>
    /// A well as the example program reads it (signal-to-noise = peak / noise, a peak is real from the noise level
    /// on), with the steps up to ComputeScaleAndDropOff joined as the program joins them, with the default
    /// parameters of the settings classes.
    /// </summary>
    internal class TestWell : Well
    {
        public TestWell(string sequence, string dispOrder, double[] peaks, double noise)
            : base(sequence, dispOrder, peaks, noise)
        {
        }

        public Sequence Parsed { get; private set; }
        public TheoreticalHistogram Theoretical { get; private set; }
        public TheoreticalHistogram Compensated { get; private set; }
        public DetermineUseOfPeaksResult UseOfPeaks { get; private set; }
        public ComputeScaleAndDropOffResult Scale { get; private set; }

        /// <summary>
        /// Runs ParseSequence, CreateTheoreticalHistogram, CompensateTheoreticalHistogram, DetermineUseOfPeaks and
        /// ComputeScaleAndDropOff on this well.
        /// </summary>
        public TestWell RunToScale(ParseSequenceParameters parseParameters = null)
        {
            // The parse and theoretical-histogram steps take parameterless settings. The later
            // steps take the application defaults.
            var defaults = VarPosApplicationScopedParameters.Value;
            // Each step consumes the previous one's output, so the order cannot change.
            Parsed = ParseSequenceAnalysis.Calculate(new ParseSequenceInData(this), parseParameters ?? new ParseSequenceParameters()).ParsedS2A;
            Theoretical = CreateTheoreticalHistogramAnalysis.Calculate(new CreateTheoreticalHistogramInData(this, Parsed), new CreateTheoreticalHistogramParameters()).TheoreticalHistogram;
            Compensated = CompensateTheoreticalHistogramAnalysis.Calculate(new CompensateTheoreticalHistogramInData(Theoretical), new CompensateTheoreticalHistogramParameters(defaults)).CompensatedTheoreticalHistogram;
            UseOfPeaks = DetermineUseOfPeaksAnalysis.Calculate(new DetermineUseOfPeaksInData(Compensated, this), new DetermineUseOfPeaksParameters(defaults));
            // The scale step uses UseOfPeaks.ScalePeaks, so DetermineUseOfPeaks must run before
            // it.
            Scale = ComputeScaleAndDropOffAnalysis.Calculate(new ComputeScaleAndDropOffInData(Compensated, this, UseOfPeaks.ScalePeaks), new ComputeScaleAndDropOffParameters(defaults));
            return this;
        }

        /// <summary>
        /// The peaks of a mix of templates: each template's ideal peaks compensated as the settings say (A-peak factor,
        /// compression curve), weighted by its fraction, times scale x (1 - dropOff x i) at dispensation i.
        /// </summary>
        public static double[] MixPeaks(string dispOrder, double scale, double dropOff, params KeyValuePair<string, double>[] templates)
        {
            // The same settings the compensation step reads, so the made-up peaks match the
            // histogram the analysis compares them with.
            var compensation = new CompensateTheoreticalHistogramParameters(VarPosApplicationScopedParameters.Value);
            var peaks = new double[dispOrder.Length];
            foreach (var template in templates)
            {
                var ideal = new TheoreticalAlternative(dispOrder, template.Key);
                for (int i = 0; i < peaks.Length; i++)
                {
                    // Compression comes first, then the A division. An ideal 2 at an A gives
                    // Compress(2) / APeakAdjustmentFactor.
                    double peak = compensation.Compress(ideal[i]);
                    if (dispOrder[i] == 'A')
                    {
                        peak /= compensation.APeakAdjustmentFactor;
                    }
                    // Drop-off is linear in the index. At scale 50 and 0.005, dispensation 4 is
                    // scaled by 50 x 0.98 = 49, and the factor turns negative past index 200.
                    // Templates add up into the same peak.
                    peaks[i] += template.Value * peak * scale * (1 - dropOff * i);
                }
            }
            return peaks;
        }
    }
}
