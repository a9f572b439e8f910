// PyroSmart variable-position analysis example: runs the library's steps the way the instrument software joins them.
//
// Usage:
//   PyroSmartExample.exe SEQUENCE     prints the dispensation order generated for the sequence to analyze, and its messages
//   PyroSmartExample.exe INPUTFILE    analyzes the well described in the file
//
// Input file: plain text, one "key: value" a line; '#' starts a comment.
//   sequence: the sequence to analyze, e.g. TCAG[C/T]GATC
//   order:    the dispensation order
//   peaks:    the measured peak height of each dispensation, separated by spaces
//   noise:    the noise level; a peak from this level on is real, and its signal-to-noise ratio is peak / noise
// All parameters are the defaults of the settings classes. The peak statistics are appended to two files in the
// current directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Sellezo.PyroSmart.Analysis;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.CreateTheoreticalHistogram;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DetermineUseOfPeaks;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.PeakStatistics;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Exceptions;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Example
{
    /// <summary>
    /// The measured data of one well, handed to the steps through the provider interfaces.
    /// </summary>
    public class Well : IRunDataProvider, ITheoreticalDataProvider, IPeakPropertiesProvider, IFilteredPyrogramProvider
    {
        /// <summary>
        /// Builds every provider value from the peaks and the noise: the noise is the real-peak
        /// level, the signal-to-noise divisor, the noise value and the substrate peak height. The
        /// histograms are built from both the peaks and the dispensation order, so the two must
        /// have the same length.
        /// </summary>
        public Well(string sequence, string dispOrder, double[] peaks, double noise)
        {
            // A length mismatch is thrown as a FormatException, so Main reports it as an input
            // error with exit code 1.
            if (peaks.Length != dispOrder.Length)
            {
                throw new FormatException("there are " + peaks.Length + " peaks for " + dispOrder.Length + " dispensations");
            }

            SequenceToAnalyze = sequence;
            DispOrder = dispOrder;
            RealPeakLevel = noise;
            SignalValues = new Histogram(peaks, dispOrder);
            double[] signalToNoise = new double[peaks.Length];
            RealPeaks = new int[peaks.Length];
            for (int i = 0; i < peaks.Length; i++)
            {
                // For example, a peak of 30 with noise 5 gives a signal-to-noise of 6 and counts
                // as real, while a peak of 4.9 gives 0.98 and does not. With a noise of zero, the
                // ratios become infinite or NaN, and every non-negative peak counts as real.
                signalToNoise[i] = peaks[i] / noise;
                RealPeaks[i] = peaks[i] >= noise ? 1 : 0;
            }
            SignalToNoiseValues = new Histogram(signalToNoise, dispOrder);

            // The file holds no pyrogram: normal peak widths, no baseline drift, a substrate peak at the noise level.
            PeakWidths = new Histogram(Array.ConvertAll(peaks, peak => 1.0), dispOrder);
            // The substrate peak height equals the noise, so the ratio of reagent peak height to
            // noise that CalculateInitialSubstratePeakHeight compares with its limit is exactly 1
            // (except when the noise is zero).
            NoiseValue = noise;
            ReagentPeakHeight = noise;
            // With an all-zero array, the highest and lowest baseline values are both 0, so the
            // drift over any span is 0 for any positive norm amplitude.
            BaselineDriftValues = new Histogram(new double[peaks.Length], dispOrder);
        }

        /// <summary>
        /// These properties carry the provider interfaces' values, and the private setters leave
        /// them fixed after construction.
        /// </summary>
        public string SequenceToAnalyze { get; private set; }
        public string DispOrder { get; private set; }
        public Histogram SignalValues { get; private set; }
        public Histogram SignalToNoiseValues { get; private set; }
        public int[] RealPeaks { get; private set; }
        public double RealPeakLevel { get; private set; }
        public Histogram PeakWidths { get; private set; }
        public double NoiseValue { get; private set; }
        public double ReagentPeakHeight { get; private set; }
        public Histogram BaselineDriftValues { get; private set; }

        /// <summary>
        /// Reads a well from an input file (see the top of this file).
        /// </summary>
        public static Well Read(string path)
        {
            // If a key appears more than once, the last line wins, because the dictionary indexer
            // overwrites the earlier value.
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path))
            {
                // Everything from the first '#' is dropped, so a value cannot contain '#'.
                string text = line.Split('#')[0].Trim();
                int colon = text.IndexOf(':');
                // The check colon > 0 skips blank lines, lines without a colon and lines that
                // start with one. Only the first colon splits the line, so a value may itself
                // contain colons. Keys are trimmed and lower-cased, so "Noise :" matches "noise".
                if (colon > 0)
                {
                    values[text.Substring(0, colon).Trim().ToLowerInvariant()] = text.Substring(colon + 1).Trim();
                }
            }

            // All four keys are required and must be non-empty after trimming; any other key is
            // ignored.
            foreach (string key in new[] { "sequence", "order", "peaks", "noise" })
            {
                if (!values.ContainsKey(key) || values[key].Length == 0)
                {
                    throw new FormatException("the input has no " + key);
                }
            }

            // Peaks may be separated by spaces, tabs or commas, and empty fields are dropped, so
            // "12.5, 0  30" gives three peaks.
            string[] fields = values["peaks"].Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            // With the invariant culture, '.' is the decimal separator on any machine locale, and
            // text that is not a number throws a FormatException.
            double[] peaks = Array.ConvertAll(fields, field => double.Parse(field, CultureInfo.InvariantCulture));
            return new Well(values["sequence"], values["order"], peaks, double.Parse(values["noise"], CultureInfo.InvariantCulture));
        }
    }

    public static class Program
    {
        /// <summary>
        /// The exit code is 2 for a wrong argument count, 1 for a reported error and 0 for success.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: PyroSmartExample.exe SEQUENCE | INPUTFILE");
                return 2;
            }

            // The catch filter handles only format, library and I/O exceptions; any other
            // exception propagates out of Main.
            try
            {
                // An argument that names an existing file is read as input; anything else is taken
                // as a sequence, so a mistyped file name ends up in dispensation order generation.
                if (File.Exists(args[0]))
                {
                    // The run name passed to the peak statistics is the input file's name without
                    // its extension.
                    Analyze(Well.Read(args[0]), Path.GetFileNameWithoutExtension(args[0]));
                }
                else
                {
                    GenerateDispensationOrder(args[0]);
                }
                return 0;
            }
            catch (Exception e) when (e is FormatException || e is PyroSmartException || e is IOException)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
        }

        private static void GenerateDispensationOrder(string sequence)
        {
            // Uses the user-scoped dispensation parameters. The returned messages hold the
            // generation messages, then the constraint warnings, then any reference peak error
            // last.
            DispensationOrderGenerationResult result = VariablePositionDispensationOrderGenerationAnalysis.Calculate(
                new DispensationOrderGenerationInData(new Sequence(sequence)),
                new DispensationOrderGenerationParameters(VarPosUserScopedDispensationSpecificParameters.Value));

            Console.WriteLine("Dispensation order: " + result.DispensationOrder);
            foreach (string message in result.DispensationGeneretionMessages)
            {
                Console.WriteLine("  " + message);
            }
        }

        private static void Analyze(Well well, string runName)
        {
            // A single application-scoped default set feeds the parameters of every step.
            VarPosApplicationScopedParameters defaults = VarPosApplicationScopedParameters.Value;

            // Each step takes the previous step's output, in the order parsed sequence,
            // theoretical histogram, compensated histogram, chosen peaks, scale, polymorphism
            // frequencies and quality, so the order of these calls cannot change.
            Sequence sequence = ParseSequenceAnalysis.Calculate(new ParseSequenceInData(well), new ParseSequenceParameters(defaults)).ParsedS2A;
            TheoreticalHistogram theoretical = CreateTheoreticalHistogramAnalysis.Calculate(
                new CreateTheoreticalHistogramInData(well, sequence), new CreateTheoreticalHistogramParameters(defaults)).TheoreticalHistogram;
            TheoreticalHistogram compensated = CompensateTheoreticalHistogramAnalysis.Calculate(
                new CompensateTheoreticalHistogramInData(theoretical), new CompensateTheoreticalHistogramParameters(defaults)).CompensatedTheoreticalHistogram;
            DetermineUseOfPeaksResult useOfPeaks = DetermineUseOfPeaksAnalysis.Calculate(
                new DetermineUseOfPeaksInData(compensated, well), new DetermineUseOfPeaksParameters(defaults));
            // The scale is computed only from the peaks that DetermineUseOfPeaks chose as scale
            // peaks. Its result carries the compensated histogram that the polymorphism step uses
            // next.
            ComputeScaleAndDropOffResult scale = ComputeScaleAndDropOffAnalysis.Calculate(
                new ComputeScaleAndDropOffInData(compensated, well, useOfPeaks.ScalePeaks), new ComputeScaleAndDropOffParameters(defaults));
            TheoreticalHistogram analyzed = PolymorphismCalculationAnalysis.Calculate(
                new PolymorphismCalculationInData(scale.CompensatedTheoreticalHistogram, well), new PolymorphismCalculationParameters(defaults)).TheoreticalHistogram;
            // The well is passed as three of its provider interfaces, and the scale and peak-use
            // results are passed along with it.
            analyzed = VariablePositionCalculateQualityAnalysis.Calculate(
                new VariablePositionCalculateQualityInData(well, analyzed, well, well, scale, useOfPeaks),
                new VariablePositionCalculateQualityParameters(defaults)).TheoreticalHistogram;

            Console.WriteLine("Template scale factor: " + scale.TemplateScaleFactor.ToString("0.00", CultureInfo.InvariantCulture));
            // This holds the worst quality among the polymorphisms shown. It starts at NONE and is
            // raised, by the enum's ordering, whenever a polymorphism's quality is greater.
            Quality totalQuality = Quality.NONE;
            // Results are read back from the parsed sequence's sub-sequences; sub-sequences that
            // are not polymorphisms, and polymorphisms without a result, are skipped.
            foreach (SubSequence subSequence in sequence.SubSequences)
            {
                Polymorphism polymorphism = subSequence as Polymorphism;
                if (polymorphism == null || polymorphism.AnalysisResult == null)
                {
                    continue;
                }

                string[] alleles = new string[polymorphism.Alleles.Count];
                polymorphism.Alleles.CopyTo(alleles, 0);
                // An empty allele prints as "-", so the alleles "C" and "" print as [C/-].
                Console.WriteLine("Polymorphism [" + string.Join("/", Array.ConvertAll(alleles, allele => allele.Length > 0 ? allele : "-")) + "]");
                foreach (KeyValuePair<string, double> frequency in polymorphism.AnalysisResult.Frequencies)
                {
                    Console.WriteLine("  " + (frequency.Key.Length > 0 ? frequency.Key : "-") + ": " + frequency.Value.ToString("0.00", CultureInfo.InvariantCulture));
                }

                AnalysisQuality quality = polymorphism.AnalysisResult.Quality;
                Console.WriteLine("  quality: " + quality.Quality);
                foreach (Warning warning in quality.Warnings)
                {
                    Console.WriteLine("  " + warning.Message);
                }
                totalQuality = quality.Quality > totalQuality ? quality.Quality : totalQuality;
            }

            // Peak statistics are given the theoretical histogram from before compensation,
            // together with the worst quality found above.
            PeakStatisticsAnalysis.Calculate(new PeakStatisticsInData(theoretical, totalQuality, well),
                new PeakStatisticsParameters(runName, 1, defaults.APeakReductionFactor));
            Console.WriteLine("Peak statistics appended to " + Path.Combine(Directory.GetCurrentDirectory(), "singlePeakStatistics.txt")
                + " and homopolymerStatistics.txt");
        }
    }
}
