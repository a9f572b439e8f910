/*
 * Estimates, for each out-of-phase region whose polymorphism is marked for analysis, the share of
 * each theoretical alternative in the measured signal. Calculate first checks the histogram-wide
 * template signal-to-noise and zero-peak rate, then the region's own peaks, and records a failed
 * result with a warning when either check fails. Otherwise it scales copies of the alternatives by
 * their compensation data. It then either fits a least-squares mix, or, for homopolymer
 * constant-sum regions when enabled, derives frequencies from the variable bases alone. Results
 * are written onto the Polymorphism objects of the input histogram, which is returned wrapped in a
 * result.
 */
using System;
using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;
using Sellezo.PyroSmart.Exceptions;
using Sellezo.PyroSmart.Utils;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation
{
    public class PolymorphismCalculationAnalysis : BaseAnalysisStep
    {
        /// <summary>
        /// Caps the projected gradient loop in GetFittedFrequencies when it has not converged.
        /// </summary>
        private const int m_maxNrOfFitIterations = 10000;

        #region constructor

        public PolymorphismCalculationAnalysis()
        {
        }
        #endregion

        #region public static methods

        /// <summary>
        /// Calculates the frequencies of the alternatives of every analyzed polymorphism and sets them as its analysis result.
        /// </summary>
        /// <param name="inData">The compensated and scaled theoretical histogram and the measured peaks.</param>
        /// <param name="parameters">Parameters for the calculation.</param>
        /// <returns>The theoretical histogram, its polymorphisms holding their results.</returns>
        public static PolymorphismCalculationResult Calculate(PolymorphismCalculationInData inData, PolymorphismCalculationParameters parameters)
        {
            TheoreticalHistogram theoreticalHistogram = inData.TheoreticalHistogram;

            foreach (SequenceRegion region in theoreticalHistogram.Regions)
            {
                // Only out-of-phase regions are fitted; other regions are passed over, and so is a
                // region with no polymorphism or one whose polymorphism has Analyze off.
                OutOfPhaseRegion polyRegion = region as OutOfPhaseRegion;
                Polymorphism polyOfTheRegion = GetPolymorphismOfTheRegion(region);

                if (polyRegion != null && polyOfTheRegion != null && polyOfTheRegion.Analyze)
                {
                    int start = polyRegion.GetDispensationStartPosition();
                    // The measured values are cut to the region using its absolute start
                    // dispensation, so index 0 of regionPeaks matches dispensation 0 of the
                    // region.
                    Histogram regionPeaks = inData.SignalValues.GetRange(start, polyRegion.Length);
                    Histogram regionSignalToNoise = inData.SignalToNoiseValues.GetRange(start, polyRegion.Length);

                    // This check depends only on histogram-wide inputs, so either every analyzed
                    // region fails it or none does.
                    if (!HasSufficientDataToPerformAnalysis(theoreticalHistogram, inData.RealPeaks, inData.RealPeakLevel, parameters))
                    {
                        SetResult(polyOfTheRegion, GetFailedResult(AnalysisWarningMessages.FailedTemplateSN, WarningType.Source));
                    }
                    else if (!IsAnalyzable(regionPeaks, regionSignalToNoise, inData.RealPeaks, polyRegion, parameters))
                    {
                        SetResult(polyOfTheRegion, GetFailedResult(AnalysisWarningMessages.FailedRLUValue, WarningType.Pyro));
                    }
                    else
                    {
                        // The fit works on copies scaled into signal units so they compare
                        // directly with regionPeaks; the region's own alternatives stay unchanged.
                        TheoreticalAlternative[] scaledAlternatives = GetCompensatedAndScaledTheoreticalAlternatives(polyRegion.TheoreticalAlternatives);
                        double[] frequencies = IsHomopolymerRegion(polyRegion, parameters)
                            ? GetHomopolymerFrequencies((ConstantSumRegion)polyRegion, regionPeaks, parameters)
                            : GetFittedFrequencies(scaledAlternatives, regionPeaks);

                        // The earlier branches store a result carrying Quality.FAIL and no
                        // frequencies, so every analyzed polymorphism gets a result.
                        SetResult(polyOfTheRegion, GetResult(polyRegion, scaledAlternatives, frequencies));
                    }
                }
            }

            return new PolymorphismCalculationResult(theoreticalHistogram);
        }
        #endregion

        #region private static methods

        /// <summary>
        /// Returns the first Polymorphism among the region's subsequences, or null when there is
        /// none.
        /// </summary>
        private static Polymorphism GetPolymorphismOfTheRegion(SequenceRegion region)
        {
            foreach (SubSequence subSequence in region.Sequence.SubSequences)
            {
                Polymorphism polymorphism = subSequence as Polymorphism;
                if (polymorphism != null)
                {
                    return polymorphism;
                }
            }
            return null;
        }

        private static PolymorphismAnalysisResult GetFailedResult(string message, WarningType type)
        {
            PolymorphismAnalysisResult result = new PolymorphismAnalysisResult();
            result.Quality.AddQuality(Quality.FAIL);
            result.Quality.AddWarning(new Warning(message, type, WarningSeverity.Warning));
            return result;
        }

        /// <summary>
        /// The result holding the frequencies and the ideal and compensated-scaled alternatives mixed by them.
        /// </summary>
        private static PolymorphismAnalysisResult GetResult(OutOfPhaseRegion polyRegion, TheoreticalAlternative[] scaledAlternatives, double[] frequencies)
        {
            PolymorphismAnalysisResult result = new PolymorphismAnalysisResult();

            for (int i = 0; i < frequencies.Length; i++)
            {
                // Frequencies are listed in alternative order, each keyed by that alternative's
                // VariablePositions.
                result.Frequencies.Add(new KeyValuePair<string, double>(polyRegion.TheoreticalAlternatives[i].VariablePositions, frequencies[i]));
            }
            // ResultCombination mixes the unscaled alternatives, while NormalizedResultCombination
            // mixes the scaled ones the fit compared with the measured peaks.
            result.ResultCombination = GetCombination(polyRegion.TheoreticalAlternatives, frequencies);
            result.NormalizedResultCombination = GetCombination(scaledAlternatives, frequencies);

            return result;
        }

        private static TheoreticalAlternative GetCombination(TheoreticalAlternative[] alternatives, double[] frequencies)
        {
            // The first alternative is cloned to keep its structure, then each value is
            // overwritten by the weighted sum. For example, frequencies [0.25, 0.75] with values 1
            // and 2 at k give 1.75.
            TheoreticalAlternative combination = alternatives[0].Clone() as TheoreticalAlternative;

            for (int k = 0; k < combination.Length; k++)
            {
                double intensity = 0;
                for (int i = 0; i < alternatives.Length; i++)
                {
                    intensity += frequencies[i] * alternatives[i][k];
                }
                combination[k] = intensity;
            }

            return combination;
        }

        /// <summary>
        /// True when the alternative homopolymer calculation is chosen and a variable peak of the (SNP) region reaches the homopolymer multiplicity.
        /// </summary>
        private static bool IsHomopolymerRegion(OutOfPhaseRegion polyRegion, PolymorphismCalculationParameters parameters)
        {
            // Applies only when the option is on and the region is constant-sum. It is true as
            // soon as one variable dispensation's largest ideal intensity reaches the homopolymer
            // multiplicity.
            if (parameters.UseAlternativeHomopolymerFrequencyCalculation && polyRegion is ConstantSumRegion)
            {
                for (int k = 0; k < polyRegion.Length; k++)
                {
                    if (!polyRegion[k].IsConstantPeak() && polyRegion[k].GetMinMaxIdealIntensity().Value2 >= parameters.HomopolymerMultiplicity)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Frequencies from the variable bases only: for each variable nucleotide, where its measured variable peaks lie between the
        /// lowest alternative and the alternative richest in it (both A-peak and multiplicity adjusted, and scaled); normalized to sum 1.
        /// </summary>
        private static double[] GetHomopolymerFrequencies(ConstantSumRegion polyRegion, Histogram regionPeaks, PolymorphismCalculationParameters parameters)
        {
            TheoreticalAlternative[] alternatives = polyRegion.TheoreticalAlternatives;
            Histogram[] adjustedAlternatives = new Histogram[alternatives.Length];

            for (int i = 0; i < alternatives.Length; i++)
            {
                adjustedAlternatives[i] = alternatives[i].Clone() as Histogram;
                // Compression is applied first, then the A-peak division, both in place on clones
                // so the region's alternatives are untouched.
                MultiplicityAdjustTheoreticalAlternative(adjustedAlternatives[i], parameters);
                APeakAdjustTheoreticalAlternative(adjustedAlternatives[i], parameters);
            }

            double[] frequencies = new double[alternatives.Length];
            double frequencySum = 0;

            foreach (KeyValuePair<string, TheoreticalAlternative> variableBase in FindVariableBasesInTheoreticalHistogram(polyRegion))
            {
                // IndexOf matches by reference; this works because the dictionary values are
                // elements of this same alternatives array.
                int alternativeIndex = Array.IndexOf(alternatives, variableBase.Value);
                double measured = 0;
                double highest = 0;
                double lowest = 0;

                for (int k = 0; k < polyRegion.Length; k++)
                {
                    // Only variable dispensations of this base's nucleotide contribute, and their
                    // measured, highest and lowest values are summed over the region.
                    if (polyRegion.DispensationOrder[k] == variableBase.Key[0] && !polyRegion[k].IsConstantPeak())
                    {
                        double lowestIntensity = double.MaxValue;
                        foreach (Histogram adjustedAlternative in adjustedAlternatives)
                        {
                            lowestIntensity = Math.Min(lowestIntensity, adjustedAlternative[k]);
                        }

                        measured += regionPeaks[k];
                        // Adjusted intensities are multiplied by the dispensation's scale factor
                        // to reach the units of the measured peaks.
                        highest += adjustedAlternatives[alternativeIndex][k] * polyRegion[k].GetScaleFactor();
                        lowest += lowestIntensity * polyRegion[k].GetScaleFactor();
                    }
                }

                // Frequencies are clamped to [0, 1]. For example, measured 300, lowest 100 and
                // highest 500 give (300 − 100) / (500 − 100) = 0.5.
                frequencies[alternativeIndex] = Math.Min(1, Math.Max(0, (measured - lowest) / (highest - lowest)));
                frequencySum += frequencies[alternativeIndex];
            }

            // Normalizing makes the frequencies sum to 1, e.g. 0.5 and 0.3 become 0.625 and 0.375.
            // Alternatives with no variable base keep 0, and an all-zero set is left as is.
            if (frequencySum > 0)
            {
                for (int i = 0; i < frequencies.Length; i++)
                {
                    frequencies[i] /= frequencySum;
                }
            }

            return frequencies;
        }

        /// <summary>
        /// The frequencies (>= 0, summing to 1) whose mix of the alternatives is closest to the measured peaks in least squares:
        /// a clamped 1-D least squares for two alternatives, else a projected gradient descent on the simplex.
        /// </summary>
        private static double[] GetFittedFrequencies(TheoreticalAlternative[] alternatives, Histogram regionPeaks)
        {
            int nrOfAlternatives = alternatives.Length;
            double[,] products = new double[nrOfAlternatives, nrOfAlternatives];
            double[] measuredProducts = new double[nrOfAlternatives];

            // Builds the normal equations of the least-squares problem: products holds the Gram
            // matrix of the alternatives and measuredProducts holds each alternative's dot product
            // with the measured peaks.
            for (int i = 0; i < nrOfAlternatives; i++)
            {
                for (int k = 0; k < regionPeaks.Length; k++)
                {
                    measuredProducts[i] += alternatives[i][k] * regionPeaks[k];
                    for (int j = 0; j < nrOfAlternatives; j++)
                    {
                        products[i, j] += alternatives[i][k] * alternatives[j][k];
                    }
                }
            }

            double[] frequencies = new double[nrOfAlternatives];

            if (nrOfAlternatives == 2)
            {
                // mix = alternative0 + t (alternative1 - alternative0)
                double difference = products[0, 0] - 2 * products[0, 1] + products[1, 1];
                // This is the closed-form minimizer of the distance along the line from
                // alternative 0 to alternative 1. For example, alternatives [1, 0] and [0, 1] with
                // measured [0.3, 0.7] give difference 2 and t = (0.7 − 0.3 − 0 + 1) / 2 = 0.7, so
                // the frequencies are [0.3, 0.7].
                double t = (measuredProducts[1] - measuredProducts[0] - products[0, 1] + products[0, 0]) / difference;

                frequencies[1] = Math.Min(1, Math.Max(0, t));
                frequencies[0] = 1 - frequencies[1];
                return frequencies;
            }

            // The largest absolute row sum of the Gram matrix bounds its largest eigenvalue, so a
            // step of 1/stepLimit keeps the gradient descent from overshooting. The descent starts
            // from equal frequencies.
            double stepLimit = 0;
            for (int i = 0; i < nrOfAlternatives; i++)
            {
                double rowSum = 0;
                for (int j = 0; j < nrOfAlternatives; j++)
                {
                    rowSum += Math.Abs(products[i, j]);
                }
                stepLimit = Math.Max(stepLimit, rowSum);
                frequencies[i] = 1.0 / nrOfAlternatives;
            }

            for (int iteration = 0; iteration < m_maxNrOfFitIterations; iteration++)
            {
                double[] next = new double[nrOfAlternatives];
                for (int i = 0; i < nrOfAlternatives; i++)
                {
                    // This is the gradient of half the squared residual: products × frequencies −
                    // measuredProducts.
                    double gradient = -measuredProducts[i];
                    for (int j = 0; j < nrOfAlternatives; j++)
                    {
                        gradient += products[i, j] * frequencies[j];
                    }
                    next[i] = frequencies[i] - gradient / stepLimit;
                }
                // Projection after each step keeps every iterate nonnegative and summing to 1.
                ProjectOnSimplex(next);

                double change = 0;
                for (int i = 0; i < nrOfAlternatives; i++)
                {
                    change = Math.Max(change, Math.Abs(next[i] - frequencies[i]));
                }
                frequencies = next;

                // Stops when no frequency moved by 1e-12 or more; otherwise it runs until the
                // iteration cap.
                if (change < 1e-12)
                {
                    break;
                }
            }

            return frequencies;
        }

        /// <summary>
        /// Replaces the values by the closest point with values >= 0 summing to 1.
        /// </summary>
        private static void ProjectOnSimplex(double[] values)
        {
            // Uses the sort-based Euclidean projection: the values are sorted in descending order,
            // and the last prefix whose smallest entry stays above its threshold sets the shift.
            // For example, [0.8, 0.6, −0.1] gives shift 0.2 and becomes [0.6, 0.4, 0].
            double[] sorted = (double[])values.Clone();
            Array.Sort(sorted);
            Array.Reverse(sorted);

            double sum = 0;
            double shift = 0;
            for (int i = 0; i < sorted.Length; i++)
            {
                sum += sorted[i];
                if (sorted[i] - (sum - 1) / (i + 1) > 0)
                {
                    shift = (sum - 1) / (i + 1);
                }
            }

            for (int i = 0; i < values.Length; i++)
            {
                values[i] = Math.Max(0, values[i] - shift);
            }
        }
        #endregion

        #region protected static methods

        protected static bool HasSufficientDataToPerformAnalysis(TheoreticalHistogram theoreticalHistogram, int[] realPeaks, double realPeakLevel, PolymorphismCalculationParameters parameters)
        {
            // Any null input makes the data insufficient.
            if (theoreticalHistogram != null && realPeaks != null && parameters != null)
            {
                // When realPeakLevel is 0 the template signal-to-noise test is skipped, not
                // failed.
                if (realPeakLevel != 0)
                {
                    double sampleSN = theoreticalHistogram.TemplateScaleFactor / realPeakLevel;

                    if (sampleSN < parameters.AnalyzableTemplateSNLimit)
                    {
                        return false;
                    }
                }

                int theoreticalHistogramLength = theoreticalHistogram.Length;

                int zeroPeaks = 0;
                int sufficientDataDispensations = 0;
                // Only the first NrOfInsufficientDataDispensations dispensations are checked, and
                // no more than realPeaks holds.
                int numberOfChecksForSufficientData = System.Math.Min(parameters.NrOfInsufficientDataDispensations, realPeaks.Length);

                for (int i = 0; i < numberOfChecksForSufficientData; i++)
                {
                    // Only dispensations expected to give signal are counted, and among them those
                    // whose realPeaks entry is 0.
                    if (i < theoreticalHistogramLength && theoreticalHistogram[i].GetIdealIntensity() > 0)
                    {
                        sufficientDataDispensations++;

                        if (realPeaks[i] == 0)
                        {
                            zeroPeaks++;
                        }
                    }
                }

                // The percentage is used as a fraction and rounded up. With 0.2 and 12 expected
                // dispensations the limit is ceil(2.4) = 3, so 3 zero peaks pass and 4 fail.
                int numberOfZeroPeaksLimit = (int)System.Math.Ceiling(parameters.InsufficientDataWarningPercentage * sufficientDataDispensations);

                return zeroPeaks <= numberOfZeroPeaksLimit;
            }
            return false;
        }


        protected static void SetResult(Polymorphism polyOfTheRegion, PolymorphismAnalysisResult result)
        {
            // A null polymorphism is ignored.
            if (polyOfTheRegion != null)
            {
                polyOfTheRegion.AnalysisResult = result;
            }
        }

        protected static void APeakAdjustTheoreticalAlternative(Histogram theoreticalAlternative, PolymorphismCalculationParameters parameters)
        {
            if (theoreticalAlternative != null && parameters != null)
            {
                for (int i = 0; i < theoreticalAlternative.Length; i++)
                {
                    char dispensation = theoreticalAlternative.GetDispensation(i);
                    double intensity = theoreticalAlternative.GetIntensity(i);

                    double newIntensity;
                    // Only 'A' dispensations are divided by the factor; every other intensity is
                    // written back unchanged.
                    if (dispensation == 'A')
                        newIntensity = intensity / parameters.APeakAdjustmentFactor;
                    else newIntensity = intensity;

                    theoreticalAlternative.SetIntensity(i, newIntensity);
                }
            }
        }

        protected static void MultiplicityAdjustTheoreticalAlternative(Histogram theoreticalAlternative, PolymorphismCalculationParameters parameters)
        {
            if (theoreticalAlternative != null && parameters != null)
            {
                for (int i = 0; i < theoreticalAlternative.Length; i++)
                {
                    double intensity = theoreticalAlternative.GetIntensity(i);
                    // Each intensity is replaced by its value on the compression curve, in place.
                    double compressedIntensity = parameters.Compress(intensity);

                    theoreticalAlternative.SetIntensity(i, compressedIntensity);
                }
            }
        }

        protected static TheoreticalAlternative[] GetCompensatedAndNormalizedTheoreticalAlternatives(TheoreticalAlternative[] theoreticalAlternatives)
        {
            if (theoreticalAlternatives != null)
            {
                // Works on clones, so the input alternatives are left unchanged; a null array
                // gives null.
                TheoreticalAlternative[] clonedAlternatives = new TheoreticalAlternative[theoreticalAlternatives.Length];
                int i = 0;

                foreach (TheoreticalAlternative alternative in theoreticalAlternatives)
                {
                    TheoreticalAlternative currentClone = alternative.Clone() as TheoreticalAlternative;
                    CompensateNormalizedTheoreticalAlternative(currentClone);

                    clonedAlternatives[i] = currentClone;
                    i++;
                }

                return clonedAlternatives;
            }
            return null;
        }


        protected static void CompensateNormalizedTheoreticalAlternative(TheoreticalAlternative theoreticalAlternative)
        {
            if (theoreticalAlternative != null)
            {
                if (theoreticalAlternative.Length > 0)
                {
                    // Values are expressed relative to the scale factor of dispensation 0.
                    double templateScaleFactor = theoreticalAlternative.GetScaleFactor(0);

                    for (int i = 0; i < theoreticalAlternative.Length; i++)
                    {
                        double conversionFactor = theoreticalAlternative.GetScaleFactor(i) / templateScaleFactor;

                        // For example, intensity 1, subtraction 0, compression 0.95 and scale
                        // factors 180 here and 200 at dispensation 0 give 1 × 0.95 × 0.9 = 0.855.
                        theoreticalAlternative.SetIntensity(i, (theoreticalAlternative.GetIntensity(i) + theoreticalAlternative.GetNonSpecificSignalSubstraction(i))
                            * theoreticalAlternative.GetCompressionFactor(i) * conversionFactor);
                    }
                }
            }
        }

        /// <summary>
        /// Same cloning as the normalized variant, but each clone is scaled in absolute signal
        /// units; this is the variant Calculate fits with.
        /// </summary>
        protected static TheoreticalAlternative[] GetCompensatedAndScaledTheoreticalAlternatives(TheoreticalAlternative[] theoreticalAlternatives)
        {
            if (theoreticalAlternatives != null)
            {
                TheoreticalAlternative[] clonedAlternatives = new TheoreticalAlternative[theoreticalAlternatives.Length];
                int i = 0;

                foreach (TheoreticalAlternative alternative in theoreticalAlternatives)
                {
                    TheoreticalAlternative currentClone = alternative.Clone() as TheoreticalAlternative;
                    CompensateAndScaleTheoreticalAlternative(currentClone);

                    clonedAlternatives[i] = currentClone;
                    i++;
                }

                return clonedAlternatives;
            }
            return null;
        }

        protected static void CompensateAndScaleTheoreticalAlternative(TheoreticalAlternative theoreticalAlternative)
        {
            if (theoreticalAlternative != null)
            {
                if (theoreticalAlternative.Length > 0)
                {
                    for (int i = 0; i < theoreticalAlternative.Length; i++)
                    {
                        double scaleFactor = theoreticalAlternative.GetScaleFactor(i);

                        // The nonspecific signal is added back to the intensity, the sum is
                        // multiplied by the compression factor that CompensateHistogram stored,
                        // and the result is scaled by the dispensation's own scale factor.
                        theoreticalAlternative.SetIntensity(i, (theoreticalAlternative.GetIntensity(i) + theoreticalAlternative.GetNonSpecificSignalSubstraction(i))
                            * theoreticalAlternative.GetCompressionFactor(i) * scaleFactor);
                    }
                }
            }
        }

        protected static Dictionary<string, TheoreticalAlternative> FindVariableBasesInTheoreticalHistogram(ConstantSumRegion polyRegion)
        {
            Dictionary<string, TheoreticalAlternative> variableBaseAlternativeDictionary = new Dictionary<string, TheoreticalAlternative>();

            //Determine A, G, C and T alternatives
            for (int dispensationNumber = 0; dispensationNumber < polyRegion.Length; dispensationNumber++)
            {
                double currentMax = double.MinValue;
                double currentMin = double.MaxValue;

                char nucleotide = polyRegion.DispensationOrder[dispensationNumber];

                // Each nucleotide is evaluated only once, at its first dispensation.
                if (!variableBaseAlternativeDictionary.ContainsKey(nucleotide.ToString()))
                {
                    int currentAlternative = 0;
                    int variableAlternativePosition = -1;

                    foreach (TheoreticalAlternative alternative in polyRegion.TheoreticalAlternatives)
                    {
                        // The strict comparison means that on a tie the earliest alternative is
                        // taken as the one richest in the nucleotide.
                        if (alternative.NucleotideSums[nucleotide] > currentMax)
                        {
                            currentMax = alternative.NucleotideSums[nucleotide];
                            variableAlternativePosition = currentAlternative;
                        }

                        if (alternative.NucleotideSums[nucleotide] < currentMin)
                        {
                            currentMin = alternative.NucleotideSums[nucleotide];
                        }
                        currentAlternative++;
                    }

                    // A nucleotide counts as variable only when its sums differ across the
                    // alternatives by more than 0.01.
                    if (Math.Abs(currentMax - currentMin) > 0.01 && variableAlternativePosition != -1)
                    {
                        variableBaseAlternativeDictionary.Add(nucleotide.ToString(), polyRegion.TheoreticalAlternatives[variableAlternativePosition]);
                    }
                }
            }

            foreach (KeyValuePair<string, TheoreticalAlternative> variableStretch in variableBaseAlternativeDictionary)
            {
                // Each variable nucleotide must be exactly the VariablePositions of the
                // alternative richest in it; for example, key "C" must map to an alternative named
                // "C". Anything else throws PyroSmartException.
                if (variableStretch.Key != variableStretch.Value.VariablePositions)
                {
                    throw new PyroSmartException("Error in variable base calculation");
                }
            }

            return variableBaseAlternativeDictionary;
        }

        protected static List<bool> GetConstantPeaks(TheoreticalAlternative alternative1, TheoreticalAlternative alternative2)
        {
            List<bool> constantPeaks = new List<bool>();

            // Returns an empty list when the lengths differ; otherwise one flag per position
            // telling whether the two values are equal by Histogram.AreEqual.
            if (alternative1.Length == alternative2.Length)
            {
                for (int i = 0; i < alternative1.Length; i++)
                {
                    constantPeaks.Add(Histogram.AreEqual(alternative1[i], alternative2[i]));
                }
            }

            return constantPeaks;
        }

        protected static bool IsAnalyzable(Histogram regionPeaks, Histogram regionSignalToNoise, int[] realPeaks, SequenceRegion region, PolymorphismCalculationParameters parameters)
        {
            if (region is OutOfPhaseRegion)
            {
                int length = region.Length;
                int start = region.GetDispensationStartPosition();

                bool containsOnePeak = false;
                // realPeaks is indexed by absolute dispensation, unlike the region-relative
                // regionPeaks.
                for (int i = start; i < start + length; i++)
                {
                    if (realPeaks[i] == 1)
                        containsOnePeak = true;
                }

                double realPeakSum;
                // Only the sum of the signal-to-noise filtered peaks is used here; the filtered
                // histogram is discarded.
                GetSignalToNoiseAdjustedSignalValues(regionPeaks, regionSignalToNoise, parameters, out realPeakSum);

                bool hasPeakFirst = false;
                if (realPeakSum > 0)
                    hasPeakFirst = true;

                bool hasPeakSecond = false;
                // For example, an average scale factor of 150 and a limit of 0.3 require a raw
                // peak sum of at least 45.
                double limit = ((OutOfPhaseRegion)region).GetAverageScaleFactor() * parameters.PeakDetectionLimit;

                if (regionPeaks.GetPeakSum() >= limit)
                {
                    hasPeakSecond = true;
                }


                // All three conditions must hold: a realPeaks entry equal to 1 in the region, a
                // positive filtered sum, and a raw peak sum at the limit or above.
                return (containsOnePeak && hasPeakFirst && hasPeakSecond);
            }
            return false;
        }

        protected static Histogram GetSignalToNoiseAdjustedSignalValues(Histogram signalValues, Histogram signalToNoiseValues, PolymorphismCalculationParameters parameters, out double realPeakSum)
        {
            realPeakSum = 0;
            if (signalValues != null && signalToNoiseValues != null && parameters != null)
            {
                Histogram signalToNoiseAdjustedSignalValues = signalValues.Clone() as Histogram;

                for (int i = 0; i < signalValues.Length; i++)
                {
                    // A value is kept only when its signal-to-noise is strictly above the limit;
                    // otherwise it becomes 0. The sum counts only kept values.
                    signalToNoiseAdjustedSignalValues[i] = signalToNoiseValues[i] > parameters.PolymorphismSignalToNoiseLimit ? signalToNoiseAdjustedSignalValues[i] : 0;
                    realPeakSum += signalToNoiseAdjustedSignalValues[i];
                }

                return signalToNoiseAdjustedSignalValues;
            }

            // With a null input the original values come back unchanged and realPeakSum stays 0.
            return signalValues;
        }
        #endregion
    }
}
