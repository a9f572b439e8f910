/*
 * Grades each analyzed polymorphism of a theoretical histogram by running a fixed series of checks
 * and writing a quality and warnings into that polymorphism's analysis result. Calculate first
 * builds two arrays over the whole histogram, the missing-peak flags and the dispensation error
 * counts. It then walks the out-of-phase regions and runs every check, in a fixed order, on each
 * polymorphism that has a result. Most checks compare one number with a pair of limits through
 * GetQuality and record the outcome with AddWarningAtPosition. The per-position checks first
 * collect 1-based positions into message builders. A bestNotAllowedQuality passed by reference
 * stops a warning of the same level from being recorded twice, and one polymorphism's reference
 * pattern quality sets a minimum for the next.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.VariablePositionCalculateQuality
{
    /// <summary>
    /// Variable Position calculate quality analysis
    /// </summary>
    public class VariablePositionCalculateQualityAnalysis : CalculateQuality.CalculateQualityAnalysis
    {
        /// <summary>
        /// Caps how many positions are written into one warning message before a continuation
        /// marker is added. The quality window check also uses it as the count above which the
        /// short "many" messages replace the position list.
        /// </summary>
        protected const int m_maxNrOfDisplayedIndexes = 5;

        /// <summary>
        /// Constructor.
        /// </summary>
        public VariablePositionCalculateQualityAnalysis()
        {
        }

        /// <summary>
        /// Checks the quality of every analyzed polymorphism that has a result: its analysis result gets the worst
        /// quality of the checks and all their warnings.
        /// </summary>
        /// <param name="inData">The analyzed theoretical histogram and the measured data of the well.</param>
        /// <param name="parameters">The limits of the checks.</param>
        /// <returns>The theoretical histogram, its polymorphisms holding their qualities.</returns>
        public static VariablePositionCalculateQualityResult Calculate(VariablePositionCalculateQualityInData inData,
            VariablePositionCalculateQualityParameters parameters)
        {
            // The checks modify the polymorphisms of this histogram in place, and the same object
            // is wrapped in the result at the end.
            Structures.TheoreticalHistogram theoreticalHistogram = inData.AnalyzedTheoreticalHistogram;
            // Both arrays cover the whole histogram and are computed once, before the region loop,
            // so every polymorphism reads the same flags and counts.
            bool[] missingPeakPositions = GetMissingPeakPositions(inData, parameters);
            int[] dispErrorPositions = GetDispensationErrorPositions(theoreticalHistogram, inData.SignalValues, parameters);
            // Carries the reference pattern quality from one analyzed polymorphism to the next.
            // Skipped regions leave it unchanged, so it always holds the value from the last
            // polymorphism that was actually checked.
            Utils.Quality previousRefPatternQuality = Utils.Quality.NONE;

            foreach (Structures.SequenceRegion region in theoreticalHistogram.Regions)
            {
                // Only out-of-phase regions can hold a polymorphism, so every other region kind is
                // skipped.
                Structures.OutOfPhaseRegion polyRegion = region as Structures.OutOfPhaseRegion;
                if (polyRegion == null)
                {
                    continue;
                }

                Structures.Polymorphism polyOfTheRegion = null;
                // Takes the first Polymorphism among the region's subsequences, and any later ones
                // are ignored. If the region has none, the variable stays null.
                foreach (Structures.SubSequence subSequence in polyRegion.Sequence.SubSequences)
                {
                    polyOfTheRegion = subSequence as Structures.Polymorphism;
                    if (polyOfTheRegion != null)
                    {
                        break;
                    }
                }

                // Every check writes into AnalysisResult.Quality, so polymorphisms without a
                // result, or ones not marked for analysis, are skipped. This is why some checks
                // below do not test the result for null themselves.
                if ((polyOfTheRegion == null) || !polyOfTheRegion.Analyze || (polyOfTheRegion.AnalysisResult == null))
                {
                    continue;
                }

                Structures.PolymorphismAnalysisResult analysisResult = polyOfTheRegion.AnalysisResult;
                // Starts at NONE for each polymorphism. It is shared by reference between the
                // quality window check and the polymorphism SPF check, so a warning level that one
                // of them has recorded is not recorded again by the other.
                Utils.Quality bestNotAllowedQuality = Utils.Quality.NONE;
                Utils.Quality surrSpfQuality;
                Utils.Quality referencePatternScoreQuality;

                // The qualities these calls return are discarded. Their effect is the qualities
                // and warnings they add to polyOfTheRegion.AnalysisResult.Quality.
                CalculateTemplateSNQuality(polyOfTheRegion, theoreticalHistogram, inData.RealPeakLevel, parameters);
                CalculateRLUQuality(polyOfTheRegion, polyRegion, parameters);
                CalculateReferencePeaksQuality(inData, parameters, polyOfTheRegion);
                CalculateQNormQuality(inData, parameters, polyOfTheRegion);
                CalculateDropOffQuality(inData, parameters, polyOfTheRegion);
                CalculateInitialSubstratePeakHeightForVarPos(inData, parameters, polyOfTheRegion);
                CalculateOverallBaseLineDriftQualityForVarPos(inData, polyOfTheRegion, polyRegion, parameters);
                CalculateWidePeaksQuality(polyOfTheRegion, inData.PeakWidths, inData.QualityPeaks, parameters);
                CalculatePreceedingPeaksQuality(inData, polyOfTheRegion, polyRegion, dispErrorPositions, missingPeakPositions, parameters);
                // Must run before CalculatePolymorphismSpf, which reuses the same
                // bestNotAllowedQuality. It also sets referencePatternScoreQuality, which becomes
                // the minimum quality for the next polymorphism's reference pattern check.
                CalculateQualityWindowQuality(inData, polyOfTheRegion, polyRegion, missingPeakPositions, ref bestNotAllowedQuality, previousRefPatternQuality,
                    parameters, out surrSpfQuality, out referencePatternScoreQuality);
                CalculatePolymorphismSpf(polyOfTheRegion, analysisResult, polyRegion, analysisResult.ResultCombination,
                    analysisResult.NormalizedResultCombination, inData.SignalValues, ref bestNotAllowedQuality, parameters);
                previousRefPatternQuality = referencePatternScoreQuality;
            }

            return new VariablePositionCalculateQualityResult(theoreticalHistogram);
        }

        /// <summary>
        /// Calculate quality for the peak widths.
        /// </summary>
        public static void CalculateWidePeaksQuality(Structures.Polymorphism polyOfTheRegion, Structures.Histogram peakWidths, bool[] qualityPeaks, VariablePositionCalculateQualityParameters parameters)
        {
            // The average stays 0 when qualityPeaks is null, when the widths and flags differ in
            // length, or when no peak is flagged. That 0 is still checked against the limits
            // below.
            double averagePeakWidth = 0.0;
            double totalPeakWidth = 0.0;
            int nrOfQualityPeaks = 0;

            if (qualityPeaks != null)
            {
                if (peakWidths.Length == qualityPeaks.Length)
                {
                    // Averages the widths of the flagged peaks only. For example, widths [2, 3, 4]
                    // with flags [true, false, true] give (2 + 4) / 2 = 3.
                    for (int j = 0; j < qualityPeaks.Length; j++)
                    {
                        if (qualityPeaks[j] == true)
                        {
                            totalPeakWidth += peakWidths.GetIntensity(j);
                            nrOfQualityPeaks++;
                        }
                    }

                    if (nrOfQualityPeaks > 0)
                    {
                        averagePeakWidth = totalPeakWidth / nrOfQualityPeaks;
                    }
                }
            }

            // Expects AnalysisResult to be set, because this method does not check it; Calculate
            // only calls it after that check. IgnoreWidePeaks lets the warning be dropped or only
            // saved as a message.
            AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, averagePeakWidth, parameters.MeanPeakWidthLimits,
                    Properties.AnalysisWarningMessages.UncertainMeanPeakWidth, Properties.AnalysisWarningMessages.FailedMeanPeakWidth,
                    Utils.WarningSeverity.Warning, Utils.WarningType.Source, true, parameters.IgnoreWidePeaks, parameters.SaveIgnoredWarnings);
        }

        /// <summary>
        /// Returns a boolean array that corresponds to the quality peaks that are missing according to the parameters.
        /// </summary>
        protected static bool[] GetMissingPeakPositions(VariablePositionCalculateQualityInData inData,
                                                        VariablePositionCalculateQualityParameters parameters)
        {
            // Indexed by each dispensation's GlobalPosition, so every global position must be
            // below the histogram length.
            bool[] missingPeakPositions = new bool[inData.AnalyzedTheoreticalHistogram.Length];
            List<char> missingCharactersAtCycle = new List<char>();

            // Global position of the first low peak in the current run of low peaks, or -1 while
            // no run is open.
            int firstMissingPeakPositionWindow = -1;

            // Dispensation character of the most recent peak that was not low. It stays '\0' until
            // such a peak is seen, and while it is '\0' the count below stays 0, so runs at the
            // very start are never marked.
            char previousDisp = '\0';

            int missingPeakPositionIdx;
            bool warningActivationPositionFound = false;

            int warningPeakPositionNr;

            double peakValue;

            foreach (Structures.SequenceDispensation disp in inData.AnalyzedTheoreticalHistogram)
            {
                missingPeakPositionIdx = disp.GlobalPosition;
                peakValue = inData.SignalValues[missingPeakPositionIdx];

                // Positions beyond the RealPeaks array are treated as real peaks (1), so only the
                // signal test can make them low.
                int realPeakValue = missingPeakPositionIdx < inData.RealPeaks.Length ?
                                inData.RealPeaks[missingPeakPositionIdx] : 1;

                // A peak counts as low when its signal is below its scale factor times the
                // detection limit, or when RealPeaks marks it as 0. For example, a scale factor of
                // 10 with a limit of 0.3 makes any signal under 3 low.
                if ((peakValue < disp.GetScaleFactor() * parameters.MissingPeaksInCycleDetectionLimit) || (realPeakValue == 0))
                {

                    // Each dispensation character is recorded only once per run, and a repeat of a
                    // character already in the run goes to the else branch.
                    if (!missingCharactersAtCycle.Contains(disp.Dispensation))
                    {
                        if (missingCharactersAtCycle.Count == 0)
                        {
                            firstMissingPeakPositionWindow = missingPeakPositionIdx;
                        }
                        missingCharactersAtCycle.Add(disp.Dispensation);
                        int nrOfMissingSameCharacter = 0;

                        // Counts the run's characters that differ from previousDisp. For example,
                        // with previousDisp 'G' and low peaks A, C, T, the count becomes 1, 2 and
                        // then 3 at T.
                        foreach (char eachDisp in missingCharactersAtCycle)
                        {
                            if ((eachDisp != previousDisp) && (previousDisp != '\0'))
                            {
                                nrOfMissingSameCharacter++;
                            }
                        }

                        // Only when the count is exactly three is the span from the run's first
                        // position up to the current one marked. The flag then lets later repeats
                        // in the same run be marked one by one.
                        if (nrOfMissingSameCharacter == 3)
                        {
                            warningActivationPositionFound = true;
                            for (warningPeakPositionNr = firstMissingPeakPositionWindow; warningPeakPositionNr <= missingPeakPositionIdx; warningPeakPositionNr++)
                            {
                                missingPeakPositions[warningPeakPositionNr] = true;
                            }
                        }
                    }
                    else
                    {
                        if (warningActivationPositionFound)
                        {
                            missingPeakPositions[missingPeakPositionIdx] = true;
                        }
                    }
                }
                else
                {
                    // A peak that is not low closes the run: the character list, the start
                    // position and the flag are reset, and this peak's character becomes the new
                    // reference.
                    warningActivationPositionFound = false;
                    missingCharactersAtCycle.Clear();
                    firstMissingPeakPositionWindow = -1;
                    previousDisp = disp.Dispensation;
                }
            }

            return missingPeakPositions;
        }

        /// <summary>
        /// Calculates reference peaks quality.
        /// </summary>
        protected static Utils.Quality CalculateReferencePeaksQuality(VariablePositionCalculateQualityInData inData,
            VariablePositionCalculateQualityParameters parameters, Structures.Polymorphism polyOfTheRegion)
        {
            // Runs only when ReferencePeaks is set, and then counts the true entries of
            // ConstantPeaks as the number of references. When it does not run, it returns NONE and
            // records nothing.
            if (polyOfTheRegion.AnalysisResult != null && inData.ReferencePeaks != null)
            {
                int nrReferences = 0;
                foreach (bool constPeak in inData.ConstantPeaks)
                {
                    if (constPeak)
                    {
                        nrReferences++;
                    }
                }

                // Low counts are the problem here (warnForHighValues false), and the same message
                // is used for the uncertain and the failed case.
                return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, nrReferences, parameters.NrOfReferencePeaksLimits,
                        Properties.AnalysisWarningMessages.RefPeaksAnalysisWarning, Properties.AnalysisWarningMessages.RefPeaksAnalysisWarning,
                        Utils.WarningSeverity.Warning, Utils.WarningType.Source, false, false, parameters.SaveIgnoredWarnings);
            }
            else
            {
                return Utils.Quality.NONE;
            }
        }

        /// <summary>
        /// Calculates QNorm score quality.
        /// </summary>
        protected static Utils.Quality CalculateQNormQuality(VariablePositionCalculateQualityInData inData,
            VariablePositionCalculateQualityParameters parameters, Structures.Polymorphism polyOfTheRegion)
        {
            if (polyOfTheRegion.AnalysisResult != null)
            {
                // Checks the well's regression quality against QNormLimits, where high values
                // trigger the warning. This warning cannot be ignored by a parameter.
                return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, inData.QualityOfRegression, parameters.QNormLimits,
                                Properties.AnalysisWarningMessages.UncertainOverallReferencePeakPattern, Properties.AnalysisWarningMessages.FailedOverallReferencePeakPattern,
                                Utils.WarningSeverity.Warning, Utils.WarningType.Source, true, false, parameters.SaveIgnoredWarnings);
            }
            else
            {
                return Utils.Quality.NONE;
            }
        }

        /// <summary>
        /// Calculates QDropOff score quality.
        /// </summary>
        protected static Utils.Quality CalculateDropOffQuality(VariablePositionCalculateQualityInData inData,
            VariablePositionCalculateQualityParameters parameters, Structures.Polymorphism polyOfTheRegion)
        {
            if (polyOfTheRegion.AnalysisResult != null)
            {
                // Checks the marginal drop-off decrease against QDropOffLimits, where high values
                // trigger the warning.
                return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, inData.MarginalDropOffDecrease, parameters.QDropOffLimits,
                        Properties.AnalysisWarningMessages.UncertainQDropOffScore, Properties.AnalysisWarningMessages.FailedQDropOffScore,
                        Utils.WarningSeverity.Warning, Utils.WarningType.Source, true, false, parameters.SaveIgnoredWarnings);
            }
            else
            {
                return Utils.Quality.NONE;
            }
        }

        /// <summary>
        /// Calculates the initial substrate peak quality for the variable position analysis.
        /// </summary>
        protected static Utils.Quality CalculateInitialSubstratePeakHeightForVarPos(VariablePositionCalculateQualityInData inData,
                            VariablePositionCalculateQualityParameters parameters, Structures.Polymorphism polyOfTheRegion)
        {
            bool isHighSubstratPeakHeight;
            if (polyOfTheRegion.AnalysisResult != null)
            {
                // A high substrate peak only adds an information warning and no quality, so this
                // method always returns NONE.
                isHighSubstratPeakHeight = CalculateInitialSubstratePeakHeight(inData.AnalyzedTheoreticalHistogram.TemplateScaleFactor,
                    inData.ReagentPeakHeight, inData.NoiseValue, parameters);

                if (isHighSubstratPeakHeight)
                {
                    polyOfTheRegion.AnalysisResult.Quality.AddWarning(new Structures.Warning(Properties.AnalysisWarningMessages.InfoHighSubstratePeakHeight,
                        Utils.WarningType.Source, Utils.WarningSeverity.Information));
                }
            }
            return Utils.Quality.NONE;
        }

        /// <summary>
        /// Calculates overall baseline drift quality for the variable position analysis.
        /// </summary>
        protected static Utils.Quality CalculateOverallBaseLineDriftQualityForVarPos(VariablePositionCalculateQualityInData inData, Structures.Polymorphism polyOfTheRegion,
                                                       Structures.OutOfPhaseRegion region, VariablePositionCalculateQualityParameters parameters)
        {
            // Uses the baseline drift histogram, not the main signal values.
            Structures.Histogram signalValues = inData.BaselineDriftValues;

            if (polyOfTheRegion.AnalysisResult != null)
            {
                // The drift is measured over the region's span, from its start position to start
                // plus region length.
                int chrStart = region.GetStartPosition();
                int chrEnd = chrStart + region.Length;

                double initialBaselineDrift = CalculateOverallBaseLineDriftQuality(inData.NormAmp, signalValues, chrStart, chrEnd);

                // Only this check and the RLU check are typed as Pyro warnings.
                // IgnoreInitialBaselineDrift can turn the result into a saved message without a
                // quality.
                return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, initialBaselineDrift, parameters.OverallBaselineDriftLimits,
                        Properties.AnalysisWarningMessages.UncertainOveralllBaselineDrift, Properties.AnalysisWarningMessages.FailedOveralllBaselineDrift,
                        Utils.WarningSeverity.Warning, Utils.WarningType.Pyro, true, parameters.IgnoreInitialBaselineDrift, parameters.SaveIgnoredWarnings);
            }
            else
            {
                return Utils.Quality.NONE;
            }
        }

        /// <summary>
        /// Calculates quality window quality.
        /// </summary>
        protected static Utils.Quality CalculateQualityWindowQuality(VariablePositionCalculateQualityInData inData,
            Structures.Polymorphism polyOfTheRegion, Structures.OutOfPhaseRegion snpRegion, bool[] missingPeakPositions,
            Utils.Quality previuosRefPatterQuality,
            VariablePositionCalculateQualityParameters parameters,
            out Utils.Quality surrSpfQuality, out Utils.Quality referencePatternScoreQuality)
        {
            // This overload starts its own bestNotAllowedQuality, so no earlier warning suppresses
            // anything in it. Calculate uses the ref overload instead.
            Utils.Quality bestNotAllowedQuality = Utils.Quality.NONE;
            return CalculateQualityWindowQuality(inData, polyOfTheRegion, snpRegion, missingPeakPositions, ref bestNotAllowedQuality, previuosRefPatterQuality, parameters,
                 out surrSpfQuality, out referencePatternScoreQuality);
        }

        /// <summary>
        /// Calculates quality window quality.
        /// </summary>
        protected static Utils.Quality CalculateQualityWindowQuality(VariablePositionCalculateQualityInData inData,
            Structures.Polymorphism polyOfTheRegion, Structures.OutOfPhaseRegion snpRegion, bool[] missingPeakPositions,
            ref Utils.Quality bestNotAllowedQuality,
            Utils.Quality previuosRefPatterQuality,
            VariablePositionCalculateQualityParameters parameters,
            out Utils.Quality surrSpfQuality, out Utils.Quality referencePatternScoreQuality)
        {
            Structures.Histogram signalValues = inData.SignalValues;

            // sumSurroundingSPF counts every peak that enters the score including serious
            // outliers, and surroundingSPFIncluded counts only those below the check limit. Each
            // count divides its own score sum below.
            int sumSurroundingSPF = 0;
            int surroundingSPFIncluded = 0;
            double referencePatternScoreInclSpf = 0;
            double referencePatternScoreExclSpf = 0;

            int idxInfo;
            double normalizedIntensityDifference;
            double referencePatternScoreTerm;
            int nrOfSeriousSurrSpf = 0;
            // The window holds the quality peaks around the region, including a set number after
            // it and at least a minimum number in total. The peaks before and in the region are
            // needed only for the index test in the loop.
            List<Structures.SequenceDispensation> surrardingSPFs = snpRegion.GetQualityWindowPeaks(inData.QualityPeaks,
                parameters.NrOfIncludedQualityPeaksAfterVariableRegion, parameters.MinimumNumberOfPeaksInWindow);
            List<Structures.SequenceDispensation> allPreAndInRegionPeaks = snpRegion.GetAllQualityPeaksBeforeAndInRegion(inData.QualityPeaks);
            StringBuilder checkSurroundingsSpfs = new StringBuilder();
            StringBuilder failSurroundingSpfs = new StringBuilder();
            checkSurroundingsSpfs.Append(Properties.AnalysisWarningMessages.UncertainSurrSpf + " ");
            failSurroundingSpfs.Append(Properties.AnalysisWarningMessages.FailedSurrSpf + " ");
            int nrOfSurroundingSpfCheckIdxs = 0;
            int nrOfSurroundingSpfFailIdxs = 0;
            Utils.ValuePair<double, double> surrSpfLimits = parameters.SurroundingSpfLimits;
            // InDel polymorphisms scale both surrounding SPF limits by the InDel factor, for
            // example limits 1 and 2 with factor 1.5 become 1.5 and 3.
            if (polyOfTheRegion is Structures.InDel)
            {
                surrSpfLimits.Value1 *= parameters.SurroundingSpfInDelFactor;
                surrSpfLimits.Value2 *= parameters.SurroundingSpfInDelFactor;
            }

            foreach (Structures.SequenceDispensation surrSPF in surrardingSPFs)
            {
                idxInfo = surrSPF.GlobalPosition;

                // A peak is evaluated unless it is flagged as missing. When its global position is
                // greater than the number of peaks before and in the region, it is evaluated
                // without looking at the flag.
                if (idxInfo > allPreAndInRegionPeaks.Count || !missingPeakPositions[idxInfo])
                {
                    double normalizedPeakDiffSurroundingSPF = CalculateNormPeakDev(signalValues, surrSPF, out normalizedIntensityDifference,
                    parameters);
                    Utils.Quality toBeUsed = CheckAndSetDispensationWarnings(surrSpfLimits.Value1, surrSpfLimits.Value2, idxInfo,
                        normalizedPeakDiffSurroundingSPF, checkSurroundingsSpfs, failSurroundingSpfs, ref nrOfSurroundingSpfCheckIdxs, ref nrOfSurroundingSpfFailIdxs, true);

                    // Squared relative error of the peak, with the ideal intensity floored at 1.
                    // For example, a normalized difference of 0.3 at ideal intensity 2 gives (0.3
                    // / 2)^2 = 0.0225, and at ideal intensity 0 it gives 0.09.
                    referencePatternScoreTerm = Math.Pow(normalizedIntensityDifference / Math.Max(1, surrSPF.GetIdealIntensity()), 2);
                    // Peaks with zero ideal intensity enter the score only when their deviation
                    // reaches the check limit. Those that do are counted as serious and only go
                    // into the score that includes outliers.
                    if ((normalizedPeakDiffSurroundingSPF >= surrSpfLimits.Value1) || (surrSPF.GetIdealIntensity() != 0))
                    {
                        if (normalizedPeakDiffSurroundingSPF < surrSpfLimits.Value1)
                        {
                            referencePatternScoreExclSpf += referencePatternScoreTerm;
                            surroundingSPFIncluded++;
                        }
                        else
                        {
                            nrOfSeriousSurrSpf++;
                        }
                        referencePatternScoreInclSpf += referencePatternScoreTerm;
                        sumSurroundingSPF++;
                    }
                }
            }
            checkSurroundingsSpfs.Append(".");
            failSurroundingSpfs.Append(".");

            // Turns both sums into means. They stay 0 when nothing was counted, so an empty window
            // scores 0.
            if (surroundingSPFIncluded > 0)
            {
                referencePatternScoreExclSpf /= surroundingSPFIncluded;
            }
            if (sumSurroundingSPF > 0)
            {
                referencePatternScoreInclSpf /= sumSurroundingSPF;
            }

            // Chooses between the score with and without outliers, compares it with the reference
            // pattern limits, and raises the result to at least the previous polymorphism's
            // pattern quality.
            referencePatternScoreQuality = SetReferenceSequencePatternQuality(polyOfTheRegion,
                referencePatternScoreInclSpf, referencePatternScoreExclSpf, nrOfSeriousSurrSpf, sumSurroundingSPF, Properties.AnalysisWarningMessages.UncertainQWinReferencePeakPattern,
                Properties.AnalysisWarningMessages.FailedQWinReferencePeakPattern, parameters, ref bestNotAllowedQuality, previuosRefPatterQuality);

            string checkMessage = checkSurroundingsSpfs.ToString();
            string failMessage = failSurroundingSpfs.ToString();

            // Encodes the worst outcome as -1 (none), 0 (only uncertain positions) or 1 (some
            // failed positions). Scored against -0.5 and 0.5, each value falls below, between or
            // beyond those limits.
            int index = -1;

            if (nrOfSurroundingSpfCheckIdxs > 0)
            {
                index = 0;
                // With more than the display cap of uncertain positions, the position list is
                // replaced by the short "many" message and recorded at once. The shared
                // bestNotAllowedQuality then keeps the final call below from recording the same
                // level again.
                if (nrOfSurroundingSpfCheckIdxs > m_maxNrOfDisplayedIndexes)
                {
                    checkMessage = Properties.AnalysisWarningMessages.ManyUncertainSurrSpf;
                    surrSpfQuality = AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, index, new Utils.ValuePair<double, double>(-0.5, 0.5), checkMessage, failMessage,
                                                            Utils.WarningSeverity.Warning, Utils.WarningType.Prediction, true, false, parameters.SaveIgnoredWarnings, ref bestNotAllowedQuality);
                }
            }
            if (nrOfSurroundingSpfFailIdxs > 0)
            {
                index = 1;
                if (nrOfSurroundingSpfFailIdxs > m_maxNrOfDisplayedIndexes)
                {
                    failMessage = Properties.AnalysisWarningMessages.ManyFailedSurrSpf;
                    surrSpfQuality = AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, index, new Utils.ValuePair<double, double>(-0.5, 0.5), checkMessage, failMessage,
                                                            Utils.WarningSeverity.Warning, Utils.WarningType.Prediction, true, false, parameters.SaveIgnoredWarnings, ref bestNotAllowedQuality);
                }
            }

            // Always runs, recording the position-list message or the "many" message for the worst
            // level found. With index -1 nothing is added.
            surrSpfQuality = AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, index, new Utils.ValuePair<double, double>(-0.5, 0.5), checkMessage, failMessage,
                                                            Utils.WarningSeverity.Warning, Utils.WarningType.Prediction, true, false, parameters.SaveIgnoredWarnings, ref bestNotAllowedQuality);

            // Combines the two window checks: FAIL if either failed, otherwise WARNING if either
            // warned.
            if ((surrSpfQuality == Utils.Quality.FAIL) || (referencePatternScoreQuality == Utils.Quality.FAIL))
            {
                return Utils.Quality.FAIL;
            }

            if ((surrSpfQuality == Utils.Quality.WARNING) || (referencePatternScoreQuality == Utils.Quality.WARNING))
            {
                return Utils.Quality.WARNING;
            }

            return Utils.Quality.NONE;
        }

        /// <summary>
        /// Calculates items before and including polymorphims SPF.
        /// </summary>
        protected static Utils.Quality CalculatePreceedingPeaksQuality(VariablePositionCalculateQualityInData inData,
            Structures.Polymorphism polyOfTheRegion, Structures.OutOfPhaseRegion snpRegion, int[] dispErrorPositions,
            bool[] missingPeakPositions, VariablePositionCalculateQualityParameters parameters)
        {
            int idxInfoPrecInSnpRegion;
            // Counts in dispErrorPositions and missing-peak flags are read only at the quality
            // peaks that come before or lie in the region.
            List<Structures.SequenceDispensation> allPreAndInRegionPeaks = snpRegion.GetAllQualityPeaksBeforeAndInRegion(inData.QualityPeaks);
            StringBuilder checkMissingPeaksInColumn = new StringBuilder();
            StringBuilder failMissingPeaksInColumn = new StringBuilder();
            StringBuilder checkDispErrors = new StringBuilder();
            StringBuilder failDispErrors = new StringBuilder();
            int nrOfPosEffectedMissingPeaksInColumnCheckIdx = 0;
            int nrOfPosEffectedMissingPeaksInColumnFailIdx = 0;
            int nrOfDispErrorCheckIdx = 0;
            int nrOfDispErrorFailIdx = 0;
            int regionStart = -1;
            int regionEnd = -1;
            foreach (Structures.SequenceDispensation seqDisp in allPreAndInRegionPeaks)
            {
                idxInfoPrecInSnpRegion = seqDisp.GlobalPosition;
                // Positions outside either array are skipped without any warning.
                if (idxInfoPrecInSnpRegion < dispErrorPositions.Length)
                {
                    // The dispensation error count at the position is checked against
                    // DispensationErrorLimits. Positions that reach a limit are listed 1-based in
                    // the check or fail builder.
                    CheckAndSetDispensationWarnings(parameters.DispensationErrorLimits.Value1, parameters.DispensationErrorLimits.Value2,
                        idxInfoPrecInSnpRegion, dispErrorPositions[idxInfoPrecInSnpRegion], checkDispErrors, failDispErrors, ref nrOfDispErrorCheckIdx,
                        ref nrOfDispErrorFailIdx, true);
                }

                if (idxInfoPrecInSnpRegion < missingPeakPositions.Length)
                {
                    if (missingPeakPositions[idxInfoPrecInSnpRegion])
                    {
                        // Acts only at the first flagged position of a run, where the previous
                        // position is unflagged or it is position 0, so each run is reported once.
                        if ((idxInfoPrecInSnpRegion == 0) || ((idxInfoPrecInSnpRegion > 0) && !missingPeakPositions[idxInfoPrecInSnpRegion - 1]))
                        {
                            regionStart = idxInfoPrecInSnpRegion;
                            // Scans forward from one past the run start to the first position
                            // whose successor is unflagged, or to the last array index. The
                            // reported end is therefore at least start plus 1, and a run starting
                            // at the last index is never reported.
                            for (int idxInPosRegion = idxInfoPrecInSnpRegion + 1; idxInPosRegion < missingPeakPositions.Length; idxInPosRegion++)
                            {
                                if ((idxInPosRegion == missingPeakPositions.Length - 1) || ((idxInPosRegion < missingPeakPositions.Length - 1) && !missingPeakPositions[idxInPosRegion + 1]))
                                {
                                    regionEnd = idxInPosRegion;
                                }
                                if ((regionStart >= 0) && (regionEnd >= 0))
                                {
                                    // The fixed value 1 is checked against
                                    // MissingPeaksInCycleLimits, so whether a flagged span is
                                    // uncertain or failed depends only on those limits. The span
                                    // is written 1-based, for example 0-based 3 to 5 as "4-6".
                                    CheckAndSetDispensationSpanWarnings(parameters.MissingPeaksInCycleLimits.Value1, parameters.MissingPeaksInCycleLimits.Value2,
                                        regionStart, regionEnd, 1, checkMissingPeaksInColumn, failMissingPeaksInColumn,
                                        ref nrOfPosEffectedMissingPeaksInColumnCheckIdx, ref nrOfPosEffectedMissingPeaksInColumnFailIdx, true);
                                    regionStart = -1;
                                    regionEnd = -1;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Possible dispensation errors can be ignored by a parameter. The missing peak warning
            // below always passes false for ignoring.
            Utils.Quality surrSpfQualityDispErrors = AddDispensionWarningAtPosition(polyOfTheRegion, checkDispErrors, failDispErrors, Properties.AnalysisWarningMessages.UncertainDispensationError,
                                                                Properties.AnalysisWarningMessages.FailedDispensationError, Utils.WarningSeverity.Warning, Utils.WarningType.Prediction,
                                                                parameters.IgnorePossibleDispensationErrors, parameters.SaveIgnoredWarnings);

            Utils.Quality surrSpfQualityMPInCycle = AddDispensionWarningAtPosition(polyOfTheRegion, checkMissingPeaksInColumn, failMissingPeaksInColumn,
                                                                Properties.AnalysisWarningMessages.UncertainMissingPeaksInCycle,
                                                                Properties.AnalysisWarningMessages.FailedMissingPeaksInCycle, Utils.WarningSeverity.Warning, Utils.WarningType.Prediction,
                                                                false, parameters.SaveIgnoredWarnings);


            // Combines both lists: FAIL if either failed, otherwise WARNING if either warned.
            if ((surrSpfQualityDispErrors == Utils.Quality.FAIL) || (surrSpfQualityMPInCycle == Utils.Quality.FAIL))
            {
                return Utils.Quality.FAIL;
            }

            if ((surrSpfQualityDispErrors == Utils.Quality.WARNING) || (surrSpfQualityMPInCycle == Utils.Quality.WARNING))
            {
                return Utils.Quality.WARNING;
            }

            return Utils.Quality.NONE;
        }

        /// <summary>
        /// Calculates template signal to noise ratio quality.
        /// </summary>
        protected static Utils.Quality CalculateTemplateSNQuality(Structures.Polymorphism polyOfTheRegion,
            Structures.TheoreticalHistogram theoreticalHistogram, double realPeakLevel, VariablePositionCalculateQualityParameters parameters)
        {
            // The ratio stays 0 when the real peak level is 0, avoiding a division by zero. For
            // example, a template scale factor of 200 over a real peak level of 50 gives 4.
            double ratio = 0.0;
            if (realPeakLevel != 0.0)
            {
                ratio = theoreticalHistogram.TemplateScaleFactor / realPeakLevel;
            }

            // Low ratios trigger the warning here (warnForHighValues false). AnalysisResult is not
            // checked for null, so Calculate's check is relied on.
            return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, ratio, parameters.TemplateSNDeviationLimits,
                Properties.AnalysisWarningMessages.UncertainTemplateSN, Properties.AnalysisWarningMessages.FailedTemplateSN,
                Utils.WarningSeverity.Warning, Utils.WarningType.Source, false, parameters.IgnoreLowSignalToNoiseRatio, parameters.SaveIgnoredWarnings);
        }

        /// <summary>
        /// Calculates RLU query quality.
        /// </summary>
        protected static Utils.Quality CalculateRLUQuality(Structures.Polymorphism polyOfTheRegion,
            Structures.OutOfPhaseRegion region, VariablePositionCalculateQualityParameters parameters)
        {
            if (polyOfTheRegion.AnalysisResult != null)
            {
                // The region's average scale factor is compared with the RLU cutoff limits, and
                // low values trigger the warning.
                return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, region.GetAverageScaleFactor(), parameters.RluCutoffLimits,
                    Properties.AnalysisWarningMessages.UncertainRLUValue, Properties.AnalysisWarningMessages.FailedRLUValue,
                    Utils.WarningSeverity.Warning, Utils.WarningType.Pyro, false, false, parameters.SaveIgnoredWarnings);
            }
            else
            {
                return Utils.Quality.NONE;
            }
        }

        /// <summary>
        /// Calculates normalized peak diviation.
        /// </summary>
        protected static double CalculateNormPeakDev(Structures.Histogram signalValues, Structures.SequenceDispensation qualityPeak,
                                                                    out double normalizedDiff, VariablePositionCalculateQualityParameters parameters)
        {
            double diff;

            // Zero-intensity 'A' dispensations are the only case that scales the measured signal
            // by APeakReductionFactor before taking the difference.
            double intensity = qualityPeak.GetIdealIntensity();
            if ((intensity != 0) || (qualityPeak.Dispensation != 'A'))
            {
                diff = qualityPeak.GetCompensatedIntensity() - signalValues[qualityPeak.GlobalPosition];
            }
            else
            {
                diff = qualityPeak.GetCompensatedIntensity() - signalValues[qualityPeak.GlobalPosition] * parameters.APeakReductionFactor;
            }

            // The absolute difference is expressed in units of the peak's scale factor. It is then
            // divided by the tolerance for the direction of the difference, which comes from the
            // parameters for this ideal intensity.
            normalizedDiff = Math.Abs(diff) / qualityPeak.GetScaleFactor();

            double lowerPeakErrorTolerance = parameters.GetLowerPeakErrorTolerance(intensity);
            double higherPeakErrorTolerance = parameters.GetHigherPeakErrorTolerance(intensity);

            // For example, compensated 1.2 against measured 1.0 with scale factor 1 gives diff 0.2
            // and normalizedDiff 0.2. With a lower tolerance of 0.4 the result is 0.5, where 1
            // means exactly at the tolerance.
            if (diff > 0)
            {
                if (lowerPeakErrorTolerance > 0)
                {
                    return normalizedDiff / lowerPeakErrorTolerance;
                }
            }
            else // measured is lower
            {
                if (higherPeakErrorTolerance > 0)
                {
                    return normalizedDiff / higherPeakErrorTolerance;
                }
            }

            // Returns 0 when the tolerance for the direction is not positive, so such peaks never
            // warn. normalizedDiff is still set for the caller's score.
            return 0.0;
        }

        /// <summary>
        /// Calculates polymorphism SPF.
        /// </summary>
        protected static Utils.Quality CalculatePolymorphismSpf(Structures.Polymorphism polyOfTheRegion,
                    Structures.PolymorphismAnalysisResult analysisResult, Structures.OutOfPhaseRegion region,
                    Structures.TheoreticalAlternative resultCombination, Structures.TheoreticalAlternative normalizedResultCombination,
                    Structures.Histogram signalValues, ref Utils.Quality bestNotAllowedQuality,
                    VariablePositionCalculateQualityParameters parameters)
        {
            Utils.Quality surrSpfQuality = Utils.Quality.NONE;
            double normalizedPeakDiffPolyonSPF = 0;

            // idxInfo walks global positions from the region start, in step with expectedPos
            // inside the region.
            int idxInfo = region.GetStartPosition();
            Structures.SequenceDispensation seqDisp;
            // Without both result combinations there is nothing to compare, so NONE is returned
            // and nothing is recorded.
            if ((normalizedResultCombination != null) && (resultCombination != null))
            {
                int nrOfCheckWarnings = 0;
                int nrOfFailWarnings = 0;
                StringBuilder checkPolyonSPFs = new StringBuilder();
                StringBuilder failPolyonSPFs = new StringBuilder();
                checkPolyonSPFs.Append(Properties.AnalysisWarningMessages.UncertainPolymorphismPeak + " ");
                failPolyonSPFs.Append(Properties.AnalysisWarningMessages.FailedPolymorphismPeak + " ");

                for (int expectedPos = 0; expectedPos < normalizedResultCombination.Length; expectedPos++)
                {
                    // The theoretical fraction is rounded to four decimals so that the floor and
                    // ceiling below are not shifted by floating point noise.
                    double fractionTheoretical = Math.Round(resultCombination[expectedPos], 4);
                    seqDisp = region[expectedPos];
                    // Positive when the expected normalized intensity is above the measured
                    // signal. The difference is in units of the dispensation's scale factor.
                    double normalizedIntensityDifference = (normalizedResultCombination[expectedPos] - signalValues[idxInfo]) / seqDisp.GetScaleFactor();

                    //Get surrounding peaks error margins
                    double surroundingSPFLowerTolLow = parameters.GetLowerPeakErrorTolerance(Math.Floor(fractionTheoretical));
                    double surroundingSPFLowerTolHigh = parameters.GetLowerPeakErrorTolerance(Math.Ceiling(fractionTheoretical));
                    // Interpolates linearly between the tolerances of the neighbouring whole
                    // intensities. For example, fraction 1.3 with tolerances 0.2 at 1 and 0.3 at 2
                    // gives 0.2 + 0.3 * 0.1 = 0.23.
                    double surroundingSPFLowerTol = surroundingSPFLowerTolLow + (fractionTheoretical - Math.Floor(fractionTheoretical)) *
                                                    (surroundingSPFLowerTolHigh - surroundingSPFLowerTolLow);

                    double surroundingSPFHigherTolLow = parameters.GetHigherPeakErrorTolerance(Math.Floor(fractionTheoretical));
                    double surroundingSPFHigherTolHigh = parameters.GetHigherPeakErrorTolerance(Math.Ceiling(fractionTheoretical));
                    double surroundingSPFHigherTol = surroundingSPFHigherTolLow + (fractionTheoretical - Math.Floor(fractionTheoretical)) *
                                                      (surroundingSPFHigherTolHigh - surroundingSPFHigherTolLow);

                    // If the chosen tolerance is not positive, normalizedPeakDiffPolyonSPF keeps
                    // its value from the previous position, which starts at 0.
                    if (normalizedIntensityDifference > 0)
                    {
                        if (surroundingSPFLowerTol > 0)
                        {
                            normalizedPeakDiffPolyonSPF = Math.Abs(normalizedIntensityDifference) / surroundingSPFLowerTol;
                        }
                    }
                    else
                    {
                        if (surroundingSPFHigherTol > 0)
                        {
                            normalizedPeakDiffPolyonSPF = Math.Abs(normalizedIntensityDifference) / surroundingSPFHigherTol;
                        }
                    }

                    Utils.ValuePair<double, double> polyonSpfLimits = parameters.PolymorphismSpfLimits;
                    // InDel polymorphisms scale the polymorphism SPF limits by the same factor
                    // that is used for surrounding SPFs.
                    if (polyOfTheRegion is Structures.InDel)
                    {
                        polyonSpfLimits.Value1 *= parameters.SurroundingSpfInDelFactor;
                        polyonSpfLimits.Value2 *= parameters.SurroundingSpfInDelFactor;
                    }
                    CheckAndSetDispensationWarnings(polyonSpfLimits.Value1, polyonSpfLimits.Value2, idxInfo,
                        normalizedPeakDiffPolyonSPF, checkPolyonSPFs, failPolyonSPFs, ref nrOfCheckWarnings, ref nrOfFailWarnings, true);

                    idxInfo++;
                }
                checkPolyonSPFs.Append(".");
                failPolyonSPFs.Append(".");

                string checkMessage = checkPolyonSPFs.ToString();
                string failMessage = failPolyonSPFs.ToString();

                // Same -1, 0, 1 encoding as in the quality window check, scored against limits of
                // -0.5 and 0.5. The shared bestNotAllowedQuality suppresses a level already
                // recorded by the quality window check.
                int index = -1;
                if (nrOfCheckWarnings > 0)
                {
                    index = 0;
                }
                if (nrOfFailWarnings > 0)
                {
                    index = 1;
                }
                surrSpfQuality = AddWarningAtPosition(analysisResult.Quality, index, new Utils.ValuePair<double, double>(-0.5, 0.5), checkMessage, failMessage,
                                                        Utils.WarningSeverity.Warning, Utils.WarningType.Pyro, true, false, parameters.SaveIgnoredWarnings, ref bestNotAllowedQuality);
            }

            return surrSpfQuality;
        }

        /// <summary>
        /// Picks which pattern score to check, then records it, with the previous polymorphism's
        /// pattern quality as a minimum.
        /// </summary>
        private static Utils.Quality SetReferenceSequencePatternQuality(Structures.Polymorphism polyOfTheRegion, double referencePatternScoreInclSpf,
                                                        double referencePatternScoreExclSpf, int spfCounter, int refPeakCounterInclSpf, string checkMessage, string failMessage,
                                                        VariablePositionCalculateQualityParameters parameters, ref Utils.Quality bestNotAllowedQuality, Utils.Quality previousWindowQuality)
        {
            Utils.ValuePair<double, double> referencePeakPatternLimits = parameters.ReferencePeakPatternLimits;
            // InDel polymorphisms scale the pattern limits by SurroundingScoreInDelFactor.
            if (polyOfTheRegion is Structures.InDel)
            {
                referencePeakPatternLimits.Value1 *= parameters.SurroundingScoreInDelFactor;
                referencePeakPatternLimits.Value2 *= parameters.SurroundingScoreInDelFactor;
            }

            // Uses integer division. For example, with NumberOfSpfForOverallWarning 3 and 10
            // counted peaks, max(2, min(5, 3)) = 3, and with 3 counted peaks, max(2, min(1, 3)) =
            // 2.
            int minNrToOmitWarning = (int)Math.Max(parameters.NumberOfSpfForOverallWarning - 1, Math.Min(refPeakCounterInclSpf / 2, parameters.NumberOfSpfForOverallWarning));
            // When enough serious outliers are present, the score that includes them is used.
            // Otherwise the outliers are excluded, so a few bad peaks cannot dominate the pattern
            // score.
            if (spfCounter >= minNrToOmitWarning)
            {
                return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, referencePatternScoreInclSpf, referencePeakPatternLimits, checkMessage, failMessage,
                                                        Utils.WarningSeverity.Warning, Utils.WarningType.Prediction, true, false, parameters.SaveIgnoredWarnings, ref bestNotAllowedQuality, previousWindowQuality);
            }
            else
            {
                return AddWarningAtPosition(polyOfTheRegion.AnalysisResult.Quality, referencePatternScoreExclSpf, referencePeakPatternLimits, checkMessage, failMessage,
                                                        Utils.WarningSeverity.Warning, Utils.WarningType.Prediction, true, false, parameters.SaveIgnoredWarnings, ref bestNotAllowedQuality, previousWindowQuality);

            }
        }

        /// <summary>
        /// Returns false only when the flag array is set, the index is inside it and the flag is
        /// false. A null array or an index past its end counts as a quality peak.
        /// </summary>
        protected static bool IsQualityPeak(Structures.SequenceDispensation disp, bool[] qualityWindowPeaks, int globalIdx)
        {
            if (qualityWindowPeaks != null)
            {
                if (globalIdx < qualityWindowPeaks.Length)
                {
                    if (!qualityWindowPeaks[globalIdx])
                    {
                        // If the peak was not quality peak then remove it as an evaluation candidate.
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Grades one span value and appends its 1-based "start-end" range to the matching builder.
        /// At most the display cap of ranges is listed, then ", .." is added once, while the
        /// counters keep counting every span.
        /// </summary>
        protected static Utils.Quality CheckAndSetDispensationSpanWarnings(double checkLimit, double failLimit, int start, int end, double value,
                                                                    StringBuilder checkDispensations, StringBuilder failDispensations, ref int nrOfCheckIdxs, ref int nrOfFailIdxs, bool warnforHighValues)
        {
            // warnforHighValues is passed on to GetQuality together with the value and both
            // limits.
            Utils.Quality quality = GetQuality(value, checkLimit, failLimit, warnforHighValues);

            if (quality == Utils.Quality.WARNING)
            {
                if (nrOfCheckIdxs < m_maxNrOfDisplayedIndexes)
                {
                    if (nrOfCheckIdxs > 0)
                    {
                        checkDispensations.Append(", ");
                    }
                    checkDispensations.Append((start + 1).ToString()); // Source is an Array (first idx 0)
                    checkDispensations.Append("-");
                    checkDispensations.Append((end + 1).ToString()); // Source is an Array (first idx 0)
                }
                else
                {
                    if (nrOfCheckIdxs == m_maxNrOfDisplayedIndexes)
                    {
                        // Written only when the counter equals the cap exactly, so the marker
                        // appears once however many more spans follow.
                        checkDispensations.Append(", ..");
                    }
                }

                nrOfCheckIdxs++;
            }
            else if (quality == Utils.Quality.FAIL)
            {
                if (nrOfFailIdxs < m_maxNrOfDisplayedIndexes)
                {
                    if (nrOfFailIdxs > 0)
                    {
                        failDispensations.Append(", ");
                    }
                    failDispensations.Append((start + 1).ToString()); // Source is an Array (first idx 0)
                    failDispensations.Append("-");
                    failDispensations.Append((end + 1).ToString()); // Source is an Array (first idx 0)
                }
                else
                {
                    if (nrOfFailIdxs == m_maxNrOfDisplayedIndexes)
                    {
                        failDispensations.Append(", ..");
                    }
                }
                nrOfFailIdxs++;
            }

            return quality;
        }

        /// <summary>
        /// Grades one value at a position and appends the 1-based position to the check or fail
        /// builder. For example, global position 4 is written as "5". After the display cap, ",
        /// ..." is added for checks or ", .." for fails, once each.
        /// </summary>
        protected static Utils.Quality CheckAndSetDispensationWarnings(double checkLimit, double failLimit, int globalPosition, double value,
                                                                StringBuilder checkDispensations, StringBuilder failDispensations, ref int nrOfCheckIdxs, ref int nrOfFailIdxs, bool warnforHighValues)
        {
            Utils.Quality quality = GetQuality(value, checkLimit, failLimit, warnforHighValues);

            if (quality == Utils.Quality.WARNING)
            {
                if (nrOfCheckIdxs < m_maxNrOfDisplayedIndexes)
                {
                    if (nrOfCheckIdxs > 0)
                    {
                        checkDispensations.Append(", ");
                    }
                    checkDispensations.Append((globalPosition + 1).ToString()); // Source is an Array (first idx 0)
                }
                else
                {
                    if (nrOfCheckIdxs == m_maxNrOfDisplayedIndexes)
                    {
                        checkDispensations.Append(", ...");
                    }
                }

                nrOfCheckIdxs++;
            }
            else if (quality == Utils.Quality.FAIL)
            {
                if (nrOfFailIdxs < m_maxNrOfDisplayedIndexes)
                {
                    if (nrOfFailIdxs > 0)
                    {
                        failDispensations.Append(", ");
                    }
                    failDispensations.Append((globalPosition + 1).ToString()); // Source is an Array (first idx 0)
                }
                else
                {
                    if (nrOfFailIdxs == m_maxNrOfDisplayedIndexes)
                    {
                        failDispensations.Append(", ..");
                    }
                }
                nrOfFailIdxs++;
            }

            return quality;
        }

        /// <summary>
        /// Uses a local bestNotAllowedQuality, so earlier calls suppress nothing and the caller
        /// never sees the updated value.
        /// </summary>
        protected static Utils.Quality AddWarningAtPosition(Structures.AnalysisQuality analysisQuality, double value, Utils.ValuePair<double,double> limits,
                                                            string checkMessage, string failMessage, Utils.WarningSeverity severity, Utils.WarningType type,
                                                            bool warnForHighValues, bool ignoreWarning, bool saveWarningMessage)
        {
            Utils.Quality bestNotAllowedQuality = Utils.Quality.NONE;
            return AddWarningAtPosition(analysisQuality, value, limits, checkMessage, failMessage,
                                        severity, type, warnForHighValues, ignoreWarning, saveWarningMessage, ref bestNotAllowedQuality);
        }

        protected static Utils.Quality AddWarningAtPosition(Structures.AnalysisQuality analysisQuality, double value, Utils.ValuePair<double, double> limits,
                                                            string checkMessage, string failMessage, Utils.WarningSeverity severity, Utils.WarningType type,
                                                            bool warnForHighValues, bool ignoreWarning, bool saveWarningMessage, ref Utils.Quality bestNotAllowedQuality)
        {
            // default(Utils.Quality) as the overriding quality leaves the computed quality
            // unchanged unless it is below that default value.
            return AddWarningAtPosition(analysisQuality, value, limits, checkMessage, failMessage,
                                        severity, type, warnForHighValues, ignoreWarning, saveWarningMessage, ref bestNotAllowedQuality,
                                        default(Utils.Quality));
        }

        protected static Utils.Quality AddWarningAtPosition(Structures.AnalysisQuality analysisQuality, double value, Utils.ValuePair<double, double> limits,
                                                            string checkMessage, string failMessage, Utils.WarningSeverity severity, Utils.WarningType type,
                                                            bool warnForHighValues, bool ignoreWarning, bool saveWarningMessage, ref Utils.Quality bestNotAllowedQuality,
                                                            Utils.Quality overridingQuality)
        {
            // The computed quality is raised to the overriding quality whenever it is lower in the
            // enum's order.
            Utils.Quality quality = GetQuality(value, limits.Value1, limits.Value2, warnForHighValues);
            quality = (quality < overridingQuality) ? overridingQuality : quality;

            // A WARNING is recorded only if neither a WARNING nor a FAIL has been recorded through
            // this bestNotAllowedQuality. An ignored warning only saves its message when asked and
            // leaves bestNotAllowedQuality unchanged.
            if ((quality == Utils.Quality.WARNING) && (bestNotAllowedQuality != Utils.Quality.WARNING) && (bestNotAllowedQuality != Utils.Quality.FAIL))
            {
                if (ignoreWarning)
                {
                    if (saveWarningMessage)
                    {
                        analysisQuality.AddWarning(new Structures.Warning(checkMessage, type, severity));
                    }
                }
                else
                {
                    analysisQuality.AddQuality(quality);
                    analysisQuality.AddWarning(new Structures.Warning(checkMessage, type, severity));
                    bestNotAllowedQuality = Utils.Quality.WARNING;
                }
            }
            else
            {
                // A FAIL is recorded unless a FAIL was recorded through this variable already, so
                // a FAIL after an earlier WARNING is still added.
                if ((quality == Utils.Quality.FAIL) && ((bestNotAllowedQuality != Utils.Quality.FAIL)))
                {
                    if (ignoreWarning)
                    {
                        if (saveWarningMessage)
                        {
                            analysisQuality.AddWarning(new Structures.Warning(failMessage, type, severity));
                        }
                    }
                    else
                    {
                        analysisQuality.AddQuality(quality);
                        analysisQuality.AddWarning(new Structures.Warning(failMessage, type, severity));
                        bestNotAllowedQuality = Utils.Quality.FAIL;
                    }
                }
            }

            // Returns the graded quality even when it was ignored or suppressed, so callers that
            // combine results still see it.
            return quality;
        }

        protected static Utils.Quality AddDispensionWarningAtPosition(Structures.Polymorphism polyOfTheRegion, StringBuilder checkDispensions, StringBuilder failDispensions, 
                                        string checkMessage, string failMessage, Utils.WarningSeverity severity, Utils.WarningType type, bool ignoreWarning, bool saveWarningMessage)
        {
            // Both calls in this file use this overload, so the bestNotAllowedQuality set in the
            // other overload is discarded.
            Utils.Quality bestNotAllowedQuality = Utils.Quality.NONE;
            return AddDispensionWarningAtPosition(polyOfTheRegion, checkDispensions, failDispensions, checkMessage, failMessage,
                                        severity, type, ignoreWarning, saveWarningMessage, ref bestNotAllowedQuality);
        }

        protected static Utils.Quality AddDispensionWarningAtPosition(Structures.Polymorphism polyOfTheRegion, StringBuilder checkDispensions, StringBuilder failDispensions,
                                        string checkMessage, string failMessage, Utils.WarningSeverity severity, Utils.WarningType type, bool ignoreWarning,
                                        bool saveWarningMessage, ref Utils.Quality bestNotAllowedQuality)
        {
            Utils.Quality quality = Utils.Quality.NONE;

            // When there are failed positions, they take precedence over uncertain ones. The
            // message is the given text, a space, the collected positions and a closing period.
            if (polyOfTheRegion.AnalysisResult != null)
            {
                // Difficult to implement AddWarningAtPosition => Special Code here.
                if ((failDispensions.Length > 0) && (bestNotAllowedQuality != Utils.Quality.FAIL))
                {
                    // An ignored failure only saves its message when asked and returns NONE
                    // instead of FAIL.
                    if (ignoreWarning)
                    {
                        if (saveWarningMessage)
                        {
                            polyOfTheRegion.AnalysisResult.Quality.AddWarning(new Structures.Warning(failMessage + " " + failDispensions + ".", type, severity));
                        }
                    }
                    else
                    {
                        quality = Utils.Quality.FAIL;
                        polyOfTheRegion.AnalysisResult.Quality.AddQuality(Utils.Quality.FAIL);
                        polyOfTheRegion.AnalysisResult.Quality.AddWarning(new Structures.Warning(failMessage + " " + failDispensions + ".", type, severity));
                        bestNotAllowedQuality = Utils.Quality.WARNING;
                    }
                }
                else
                {
                    // Uncertain positions are recorded only when there are no failed ones and no
                    // WARNING or FAIL has been noted in bestNotAllowedQuality.
                    if ((checkDispensions.Length > 0) && (bestNotAllowedQuality != Utils.Quality.WARNING) && (bestNotAllowedQuality != Utils.Quality.FAIL))
                    {
                        if (ignoreWarning)
                        {
                            if (saveWarningMessage)
                            {
                                polyOfTheRegion.AnalysisResult.Quality.AddWarning(new Structures.Warning(checkMessage + " " + checkDispensions + ".", type, severity));
                            }
                        }
                        else
                        {
                            quality = Utils.Quality.WARNING;
                            polyOfTheRegion.AnalysisResult.Quality.AddQuality(Utils.Quality.WARNING);
                            polyOfTheRegion.AnalysisResult.Quality.AddWarning(new Structures.Warning(checkMessage + " " + checkDispensions + ".", type, severity));
                            bestNotAllowedQuality = Utils.Quality.FAIL;
                        }
                    }
                }
            }

            return quality;
        }
    }
}
