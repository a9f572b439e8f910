using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.GeneralAnalysisSteps;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.GeneralAnalysisSteps.DispensationOrderGeneration;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Exceptions;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration
{
    /// <summary>
    /// Parent class for getting a proper dispensation order.
    /// </summary>
    public abstract class DispensationOrderGenerationAnalysis : BaseAnalysisStep
    {
        /// <summary>
        /// Send and initial suggestion for a dispensation value to the homopolymer rule.
        /// </summary>
        /// <param name="nrOfIncorporatedBases">Amount of bases that has been dispensed without an incorporation. </param>
        /// <param name="previousDispensation">The value that was dispensed in the previous position. </param>
        /// <param name="initialSuggestion">The initial suggestion for a dispensation value. </param>
        /// <param name="parameters">Dispensation order generation parameters. </param>
        /// <returns>A dispensation value. </returns>
        protected abstract char ApplyHomopolymerRule(int nrOfIncorporatedBases, char previousDispensation, char initialSuggestion, DispensationOrderGenerationParameters parameters);

        /// <summary>
        /// Send and initial suggestion for a dispensation value to the out of phase rule.
        /// </summary>
        /// <param name="sequenceToAnalyze">The sequence to analyze out of phase rules with.</param>
        /// <param name="nextDispensationPosition">Position of next dispensation. </param>
        /// <param name="initialSuggestion">The initial suggestion for a dispensation value. </param>
        /// <returns>A dispensation value. </returns>
        protected abstract char ApplyOutOfPhaseRule(Sequence sequenceToAnalyze, SequencePosition nextDispensationPosition, char initialSuggestion);

        /// <summary>
        /// Send and initial suggestion for a dispensation value to the order rule.
        /// </summary>
        /// <param name="sequenceToAnalyze">The sequence to analyze out of phase rules with.</param>
        /// <param name="nextDispensationPosition">Position of next dispensation.</param>
        /// <param name="initialSuggestion">The initial suggestion for a dispensation value. </param>
        /// <returns>A dispensation value. </returns>
        protected abstract char ApplyOrderRule(Sequence sequenceToAnalyze, SequencePosition nextDispensationPosition, char initialSuggestion);

        /// <summary>
        /// Generate the preferred order of blank dispensations to add in a theoretical alternative.  
        /// </summary>
        /// <param name="theoreticalHistogram">Theoretical alternative whose blank dispensations will be placed.</param>
        /// <param name="parameters">Parameters to be used when generat the order.</param>
        /// <returns>Preferred order of blank dispensations.</returns>
        protected abstract string GetPreferredBlankOrder(TheoreticalHistogram theoreticalHistogram, DispensationOrderGenerationParameters parameters);

        /// <summary>
        /// Get blank dispensations that should not be used in given region.
        /// </summary>
        /// <param name="variableRegion">Region to get list of avoided blank dispensations for.</param>
        /// <returns>Blank dispensations that should be avoided in given region</returns>
        protected abstract char[] GetAvoidedBlanks(SequenceRegion variableRegion);

        /// <summary>
        /// Validates whether or not a dispensation order is valid for a given sequence and a given set of parameters.
        /// </summary>
        /// <param name="sequence">Sequence to validate dispensation order with.</param>
        /// <param name="dispensationOrder">Dispensation order to validate.</param>
        /// <param name="parameters">Parameter set used to validate.</param>
        /// <param name="error">The constraint error, if any.</param>
        /// <returns>A value indicating whether or not the dispensation order is valid.</returns>
        public abstract bool ValidateDispOrder(string sequence, string dispensationOrder, DispensationOrderGenerationParameters parameters, out ConstraintError error);

        /// <summary>
        /// Validates whether or not a dispensation order is valid for a given sequence and a given set of parameters.
        /// </summary>
        /// <param name="sequence">Sequence to validate dispensation order with.</param>
        /// <param name="dispensationOrder">Dispensation order to validate.</param>
        /// <param name="parameters">Parameter set used to validate.</param>
        /// <param name="error">The constraint error, if any.</param>
        /// <returns>A value indicating whether or not the dispensation order is valid.</returns>
        public abstract bool ValidateDispOrder(Sequence sequence, string dispensationOrder, DispensationOrderGenerationParameters parameters, out ConstraintError error);

        public DispensationOrderGenerationAnalysis()
        {
        }

        /// <summary>
        /// Generate dispensation order.
        /// </summary>
        /// <param name="sequence">A sequence.</param>
        /// <param name="messages">Will contain warnings if any constraints are violated.</param>
        /// <param name="parameters">Parameters to be used.</param>
        /// <returns>Generated dispensation order.</returns>
        protected string GenerateDispOrder(Sequence sequence, out List<string> messages, DispensationOrderGenerationParameters parameters)
        {
            // Both outputs are set before the try block so the catch below can return whatever
            // order has been built so far. When nothing has been built yet, that order is empty.
            messages = new List<string>();
            var dispensationOrder = string.Empty;
            var alleleCombinations = new AlleleCombinations(sequence);
            // The allele limit must be set before the first Dispensate call, because that call can
            // throw ToManyAllelesException.
            alleleCombinations.MaxNrOfOutOfPhaseAlleles = parameters.MaxNrOfOutOfPhaseAlleles;

            // Find last polymorphism position, so we know when to stop.
            try
            {
                // For an empty sequence no dispensation is generated and the returned order stays
                // empty.
                if (sequence.Length > 0)
                {
                    // This stays -1 when there is no polymorphism, so every in-phase position
                    // counts as past the last variable part and trailing counting can start at
                    // once.
                    var lastNonFixedPosition = -1;
                    var i = 0;
                    foreach (var subSequence in sequence.SubSequences)
                    {
                        if (subSequence is Polymorphism)
                        {
                            lastNonFixedPosition = i;
                        }
                        i++;
                    }

                    // Create a simpler sequence to work on.
                    var cleanSequence = (Sequence)sequence.Clone();
                    // The work is done on a first-allele clone, so the caller's sequence keeps its
                    // representation. AddBlankDispensations below still gets the original
                    // sequence.
                    cleanSequence.SetRepresentationMode(RepresentationMode.FirstAllele);

                    var previousDisp = '\0';
                    // The first nucleotide is only a seed. It goes into the rules as the
                    // "previous" dispensation, and this call replaces it unless the sequence has
                    // no next position.
                    var nextDisp = cleanSequence[0];
                    GetNextDispensationWhenInPhase(alleleCombinations, cleanSequence, 0, parameters, ref nextDisp);
                    var earlyStop = false;
                    var nrOfIncorporatedAlleles = 0;
                    var firstRound = true;
                    var nrOfTrailingDisps = 0;
                    var proceed = true;
                    var same = false;
                    var oldPhase = false;
                    var newPhase = false;
                    while (proceed)
                    {
                        // The phase is captured before dispensing so the trailing check below can
                        // tell whether the combination was in phase before this step.
                        oldPhase = alleleCombinations.IsInPhase;
                        alleleCombinations.Dispensate(nextDisp, out nrOfIncorporatedAlleles, out newPhase);
                        dispensationOrder += nextDisp;
                        alleleCombinations.Compress();
                        earlyStop = CheckEarlyStopConditions(alleleCombinations, cleanSequence, dispensationOrder, parameters);

                        // Passing int.MaxValue always satisfies the trailing-peak requirement. An
                        // early stop therefore still needs enough reference peaks and a short
                        // enough last incorporation.
                        if (earlyStop && CheckStopConditions(cleanSequence, dispensationOrder, int.MaxValue, nrOfIncorporatedAlleles, parameters))
                        {
                            break;
                        }

                        // This must be computed before previousDisp is overwritten on the next
                        // line.
                        same = nextDisp == previousDisp;
                        previousDisp = nextDisp;
                        // nextDisp carries the value just dispensed in and the new value out. When
                        // this returns false, nextDisp is left unchanged and the loop ends after
                        // the checks below.
                        proceed = NextDispension(alleleCombinations, cleanSequence, nrOfIncorporatedAlleles, parameters, ref nextDisp);
                        // Trailing dispensations are counted only when the combination was in
                        // phase before this step (or this is the first step) and Dispensate did
                        // not report newPhase.
                        if ((oldPhase || firstRound) && !newPhase)
                        {
                            // A repeated dispensation never adds a trailing peak, but the stop
                            // check still runs with the unchanged count.
                            if (!same)
                            {
                                var lastInPhasePosition = alleleCombinations.LastInPhasePosition;
                                // Only positions beyond the last polymorphism can supply trailing
                                // reference peaks.
                                if (lastInPhasePosition.SubSequenceIndex > lastNonFixedPosition)
                                {
                                    // A blank (0 incorporated) or an incorporation longer than
                                    // MaxReferencePeakMultiplicity does not count as a trailing
                                    // reference peak.
                                    if (nrOfIncorporatedAlleles > 0 && nrOfIncorporatedAlleles <= parameters.MaxReferencePeakMultiplicity)
                                    {
                                        nrOfTrailingDisps++;
                                    }
                                    if (CheckStopConditions(cleanSequence, dispensationOrder, nrOfTrailingDisps, nrOfIncorporatedAlleles, parameters))
                                    {
                                        break;
                                    }
                                }
                            }
                            else if (CheckStopConditions(cleanSequence, dispensationOrder, nrOfTrailingDisps, nrOfIncorporatedAlleles, parameters))
                            {
                                break;
                            }
                        }

                        firstRound = false;
                    }

                    // Ending out of phase is an error unless the early-stop rule ended the loop.
                    if (!alleleCombinations.IsInPhase && !earlyStop)
                    {
                        throw new DispensationOrderException(PyroSmart.Analysis.AnalysisSteps.Properties.AnalysisWarningMessages.NotInPhaseAtEndfPhaseConstraintError);
                    }

                    // This drops the last appended dispensation when positions ran out after an
                    // in-phase step, so "ACG" becomes "AC". A one-character order becomes empty,
                    // and AddBlankDispensations returns an empty order unchanged.
                    if ((oldPhase || dispensationOrder.Length == 1) && !proceed && !newPhase)
                    {
                        dispensationOrder = dispensationOrder.Substring(0, dispensationOrder.Length - 1);
                    }

                    dispensationOrder = AddBlankDispensations(sequence, dispensationOrder, parameters);
                }

                var histogram = new TheoreticalHistogram(sequence, dispensationOrder);
                return dispensationOrder;
            }
            catch (ToManyAllelesException)
            {
                // Too many alleles is reported as a message along with the partial order rather
                // than thrown. The string overload turns that message into an exception.
                messages.Add(PyroSmart.Analysis.AnalysisSteps.Properties.AnalysisWarningMessages.OutOfPhaseDispOrderError);
                return dispensationOrder;
            }
            catch (PyroSmartAnalysisException e)
            {
                // Other analysis errors are rewrapped and keep only their message.
                throw new DispensationOrderException(e.Message);
            }
        }

        /// <summary>
        /// Generate dispensation order.
        /// </summary>
        /// <param name="sequence">Sequence to generate dispensation order from.</param>
        /// <param name="parameters">Parameters to be used.</param>
        /// <returns>Generated dispensation order.</returns>
        public virtual string GenerateDispOrder(string sequence, DispensationOrderGenerationParameters parameters)
        {
            List<string> messages;
            string dispensationOrder = GenerateDispOrder(new Sequence(sequence), out messages, parameters);
            // Only the first message is surfaced. Any later ones are dropped.
            if (messages.Count > 0)
            {
                throw new DispensationOrderException(messages[0]);
            }
            return dispensationOrder;
        }

        /// <summary>
        /// Check whether or not the current dispensation order is OK to stop for. 
        /// </summary>
        /// <param name="sequence">Sequence to check against.</param>
        /// <param name="dispensationOrder">Current dispensation order.</param>
        /// <param name="nrOfTrailingDisps">Number of trailing dispensations.</param>
        /// <param name="nrOfIncorporatedBases">Length of incorporated signals.</param>
        /// <param name="parameters">Set of parameters to be used.</param>
        /// <returns>A value indicating whether or not the current dispensation order is OK to stop for.</returns>
        protected virtual bool CheckStopConditions(Sequence sequence, string dispensationOrder, int nrOfTrailingDisps, int nrOfIncorporatedBases, DispensationOrderGenerationParameters parameters)
        {
            // Reference peaks are counted over the whole order, and all three conditions must
            // hold. Example: with MaxReferencePeakMultiplicity 2, constant peaks of intensity 1, 3
            // and 2 give 2 reference peaks, because the 3 is too long and blanks (0) never count.
            var histogram = new TheoreticalHistogram(sequence, dispensationOrder);
            var nrOfReferencePeaks = 0;
            foreach (SequenceDispensation disp in histogram)
            {
                if (disp.IsConstantPeak() && disp.GetIdealIntensity() > 0 && disp.GetIdealIntensity() <= parameters.MaxReferencePeakMultiplicity)
                {
                    nrOfReferencePeaks++;
                }
            }

            if (nrOfTrailingDisps >= parameters.MaximalNumberOfTrailingReferencePeaks && nrOfReferencePeaks >= parameters.MinimalNumberOfReferencePeaks && nrOfIncorporatedBases <= parameters.MaxReferencePeakMultiplicity)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This applies only when exactly two alleles are tracked, and it returns false otherwise.
        /// </summary>
        private bool CheckEarlyStopConditions(AlleleCombinations alleleCombinations, Sequence sequenceToAnalyze, string dispensationOrder, DispensationOrderGenerationParameters parameters)
        {
            var earlyStop = false;
            if(alleleCombinations.Alleles.Count == 2)
            {
                // This test is designed to handle sequences created from Idest Fw, b and r sequences.
                var firstIndelIndex = -1;
                var secondIndelIndex = -1;
                // The scan starts right after the last in-phase subsequence and records the first
                // two polymorphisms found from there.
                var i = alleleCombinations.LastInPhasePosition.SubSequenceIndex + 1;
                while(i < sequenceToAnalyze.SubSequences.Count)
                {
                    if(sequenceToAnalyze.SubSequences[i] is Polymorphism)
                    {
                        // The first index is kept once it is set. The second index takes the next
                        // polymorphism after it.
                        firstIndelIndex = firstIndelIndex == -1 ? i : firstIndelIndex;
                        secondIndelIndex = firstIndelIndex != i && secondIndelIndex == -1 ? i : secondIndelIndex;
                    }
                    i++;
                }

                // This needs two polymorphisms and at least one subsequence after the first one.
                if(secondIndelIndex >= 0 && firstIndelIndex >= 0 && firstIndelIndex + 1 < sequenceToAnalyze.SubSequences.Count)
                {
                    var firstInDel = sequenceToAnalyze.SubSequences[firstIndelIndex] as InDel;
                    var firstConservedRegion = sequenceToAnalyze.SubSequences[firstIndelIndex + 1] as ConservedSequence;
                    // The comparison is made only when the first polymorphism is an InDel followed
                    // directly by a ConservedSequence.
                    if(firstConservedRegion != null && firstInDel != null)
                    {
                        var disps = alleleCombinations.RegionDispensations;
                        var alleleOneLastInPhasePos = alleleCombinations.Alleles[0].Position;
                        var alleleTwoLastInPhasePos = alleleCombinations.Alleles[1].Position;
                        // The rest of the sequence is built starting one subsequence after the
                        // last in-phase one and again starting two after it. The region
                        // dispensations are then applied to both versions.
                        var nextSubSeqFromOne = sequenceToAnalyze.SubSequence(new SequencePosition(alleleCombinations.LastInPhasePosition.SubSequenceIndex + 1, 0));
                        var nextSubSeqFromTwo = sequenceToAnalyze.SubSequence(new SequencePosition(alleleCombinations.LastInPhasePosition.SubSequenceIndex + 2, 0));
                        var histOne = new TheoreticalAlternative(disps, nextSubSeqFromOne.ToString());
                        var histTwo = new TheoreticalAlternative(disps, nextSubSeqFromTwo.ToString());
                        var missMatchCount = 0;
                        // Each dispensation whose expected signal differs between the two versions
                        // counts once. Once the count reaches NrOfUniqueDispensationInLongInDels,
                        // the generation may stop early.
                        for(i = 0; i < disps.Length; i++)
                        {
                            if(histOne[i] != histTwo[i])
                            {
                                missMatchCount++;
                            }
                        }

                        if(missMatchCount >= parameters.NrOfUniqueDispensationInLongInDels)
                        {
                            earlyStop = true;
                        }
                    }
                }
            }

            return earlyStop;
        }

        /// <summary>
        /// Get the next dispensation.
        /// </summary>
        /// <param name="alleleCombinations">Alleles to use.</param>
        /// <param name="sequenceToAnalyze">Sequence to use.</param>
        /// <param name="nrOfIncorporatedBases">The number of bases that has been dispensed without an incorporation. </param>
        /// <param name="parameters">Parameters to be used.</param>
        /// <param name="nextDispensation">The next dispension.</param>
        /// <returns>A value indicating if there is any need to continue to generate the dispensation order. True if we need to continue. </returns>
        protected bool NextDispension(AlleleCombinations alleleCombinations, Sequence sequenceToAnalyze, int nrOfIncorporatedBases, DispensationOrderGenerationParameters parameters, ref char nextDispensation)
        {
            // The out-of-phase path uses only the allele states and ignores the sequence.
            if (!alleleCombinations.IsInPhase)
            {
                return GetNextDispensationWhenNotInPhase(alleleCombinations, nrOfIncorporatedBases, parameters, ref nextDispensation);
            }

            return GetNextDispensationWhenInPhase(alleleCombinations, sequenceToAnalyze, nrOfIncorporatedBases, parameters, ref nextDispensation);
        }

        /// <summary>
        /// Get the next dispensation.
        /// </summary>
        /// <param name="alleleCombinations">Alleles to use.</param>
        /// <param name="sequenceToAnalyze">Sequence to use.</param>
        /// <param name="nrOfIncorporatedBases">The number of bases that has been dispensed without an incorporation. </param>
        /// <param name="parameters">Parameters to be used.</param>
        /// <param name="nextDispensation">The next dispension.</param>
        /// <returns>A value indicating if there is any need to continue to generate the dispensation order. True if we need to continue. </returns>
        protected bool GetNextDispensationWhenInPhase(AlleleCombinations alleleCombinations, Sequence sequenceToAnalyze, int nrOfIncorporatedBases, DispensationOrderGenerationParameters parameters, ref char nextDispensation)
        {
            // A null position means the sequence is exhausted. The method then returns false and
            // leaves nextDispensation unchanged.
            var nextDispensationPosition = sequenceToAnalyze.GetNextPosition(alleleCombinations.LastInPhasePosition);
            if (nextDispensationPosition != null)
            {
                var initialSuggestion = GetInitialSuggestionWhenInPhase(alleleCombinations, sequenceToAnalyze, nextDispensationPosition);
                // The incoming nextDispensation is the value just dispensed and is passed to the
                // rules as the previous dispensation.
                nextDispensation = ApplyRules(alleleCombinations, sequenceToAnalyze, nextDispensationPosition, nrOfIncorporatedBases, nextDispensation, initialSuggestion, parameters);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the next dispensation.
        /// </summary>
        /// <param name="alleleCombinations">Alleles to use.</param>
        /// <param name="nrOfIncorporatedBases">The number of bases that has been dispensed without an incorporation. </param>
        /// <param name="parameters">Parameters to be used.</param>
        /// <param name="nextDispensation">The next dispension.</param>
        /// <returns>A value indicating if there is any need to continue to generate the dispensation order. True if we need to continue. </returns>
        protected bool GetNextDispensationWhenNotInPhase(AlleleCombinations alleleCombinations, int nrOfIncorporatedBases, DispensationOrderGenerationParameters parameters, ref char nextDispensation)
        {
            // The value just dispensed is saved before the ref parameter is overwritten, because
            // the homopolymer rule needs it.
            var previousDispensation = nextDispensation;
            var initialSuggestion = GetInitialSuggestionWhenNotInPhase(alleleCombinations);
            // '\0' means no allele has a next nucleotide, so generation stops and nextDispensation
            // is left unchanged.
            if (initialSuggestion != '\0')
            {
                nextDispensation = ApplyHomopolymerRule(nrOfIncorporatedBases, previousDispensation, initialSuggestion, parameters);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Apply all rules.
        /// </summary>
        /// <param name="alleleCombinations">Allelcombinations.</param>
        /// <param name="sequenceToAnalyze">Sequence to analyze.</param>
        /// <param name="nextDispensationPosition">Next dispenstion position.</param>
        /// <param name="nrOfIncorporatedBases">Nr of incorporated bases.</param>
        /// <param name="previousDispensation">Previous dispensation.</param>
        /// <param name="initialSuggestion">Initial suggestion.</param>
        /// <param name="parameters">Parameters.</param>
        /// <returns>A disp value.</returns>
        protected char ApplyRules(AlleleCombinations alleleCombinations, Sequence sequenceToAnalyze, SequencePosition nextDispensationPosition, int nrOfIncorporatedBases, char previousDispensation, char initialSuggestion, DispensationOrderGenerationParameters parameters)
        {
            // The rules are chained in a fixed order, and each gets the previous rule's output.
            // The homopolymer rule runs last, so it decides the final value.
            var nextDispensation = ApplyOrderRule(sequenceToAnalyze, nextDispensationPosition, initialSuggestion);
            nextDispensation = ApplyOutOfPhaseRule(sequenceToAnalyze, nextDispensationPosition, nextDispensation);
            nextDispensation = ApplyHomopolymerRule(nrOfIncorporatedBases, previousDispensation, nextDispensation, parameters);
            return nextDispensation;
        }

        /// <summary>
        /// Get the initial suggestion for a disp value.
        /// </summary>
        /// <param name="alleleCombinations">Allele combinations.</param>
        /// <param name="sequenceToAnalyze">Sequence to analyze.</param>
        /// <param name="nextDispensationPosition">Position of next dispensation.</param>
        /// <returns>A suggested disp value.</returns>
        private static char GetInitialSuggestionWhenInPhase(AlleleCombinations alleleCombinations, Sequence sequenceToAnalyze, SequencePosition nextDispensationPosition)
        {
            // The default is the nucleotide at the position itself. It is kept for conserved
            // parts, and for polymorphisms whose alleles are all empty.
            var initialSuggestion = sequenceToAnalyze[nextDispensationPosition];
            var subSequence = sequenceToAnalyze.SubSequences[nextDispensationPosition.SubSequenceIndex];
            if (subSequence is Polymorphism)
            {
                // Starting at the maximum position means the first non-empty allele always
                // replaces the default. With a strict "<", an equal result keeps the earlier
                // allele.
                var furthestAllelePosition = new SequencePosition(int.MaxValue, int.MaxValue);

                // We take one nucleotide in each allele, dispensate it and then see which of the alleles that has moved furthest when 
                // we dispensate. We want to minimize the furthest allele position we reach.
                foreach (string allele in subSequence.Alleles)
                {
                    // Empty alleles (deletions) have no first nucleotide to try and are skipped.
                    if (allele.Length > 0)
                    {
                        var nucleotide = allele[0];
                        // Each trial runs on a clone so the real combination is not advanced.
                        var analysisToTest = (AlleleCombinations)alleleCombinations.Clone();
                        analysisToTest.Dispensate(nucleotide);
                        var testPosition = analysisToTest.GetFurthestAllelePosition();
                        if (testPosition < furthestAllelePosition)
                        {
                            furthestAllelePosition = testPosition;
                            initialSuggestion = nucleotide;
                        }
                    }
                }
            }

            return initialSuggestion;
        }

        /// <summary>
        /// Get the initial suggestion for a disp value.
        /// </summary>
        /// <param name="alleleCombinations">Allele combinations.</param>
        /// <returns>A suggested disp value.</returns>
        private static char GetInitialSuggestionWhenNotInPhase(AlleleCombinations alleleCombinations)
        {
            var initialSuggestion = '\0';
            // At least one allele is required here.
            var furthestAllele = alleleCombinations.Alleles[0];

            // We take the closest nucleotide from the right in any allele.
            // If alleles are diffent there will be two candidates with equally low positions because
            // all alleles are in phase before we start dispensating.
            foreach (var allele in alleleCombinations.Alleles)
            {
                // Only alleles at or behind the tracked least-advanced allele are considered. Any
                // allele is considered when the tracked allele's sequence is empty.
                if (allele.Position <= furthestAllele.Position || furthestAllele.Sequence.ToString() == string.Empty)
                {
                    var nextPosition = allele.Sequence.GetNextPosition(allele.Position);
                    if (nextPosition != null)
                    {
                        var nextNucleotide = allele.Sequence[nextPosition];
                        // At equal positions the choice is settled by the shortest-incorporation
                        // test, and failing that by the lower character code. For example, 'C'
                        // wins over 'G'.
                        if (allele.Position == furthestAllele.Position)
                        {
                            var dispensationThatGeneratesShortestIncorpSoFar = '\0';
                            if (initialSuggestion != '\0')
                            {
                                dispensationThatGeneratesShortestIncorpSoFar = GetDispensationGeneratingShortestIncorporation(alleleCombinations, initialSuggestion, nextNucleotide);
                            }

                            if (dispensationThatGeneratesShortestIncorpSoFar == '\0')
                            {
                                if (nextNucleotide < initialSuggestion || initialSuggestion == 0)
                                {
                                    initialSuggestion = nextNucleotide;
                                    furthestAllele = allele;
                                }
                            }
                            else if (dispensationThatGeneratesShortestIncorpSoFar == nextNucleotide)
                            {
                                initialSuggestion = nextNucleotide;
                                furthestAllele = allele;
                            }
                        }
                        else
                        {
                            // An allele strictly behind the current one replaces the suggestion
                            // without comparison.
                            initialSuggestion = nextNucleotide;
                            furthestAllele = allele;
                        }
                    }
                }
            }

            // The result is '\0' when no considered allele has a next position.
            return initialSuggestion;
        }

        /// <summary>
        /// This method checks whether the two nucleotides could possibly be generated in the same position with 
        /// respect to the seqence based on the method SynchedAlleles(). It returns the nucleotide that will
        /// generate the shortest incorporation, and then we want to prefer that nucleotide to the other.
        /// </summary>
        /// <param name="alleleCombinations">Set of alleles that tells how much incorporation each of the disp values generate.</param>
        /// <param name="initialSuggestion">The first nucleotide that alleles we currently consider generate incorporation from.</param>
        /// <param name="nextDispensation">The second nucleotide that alleles we are considering to switch to generate incorporation from.</param>
        /// <returns>The nucleotime that generate the least incorprotion or '\0' if they are not comparable.</returns>
        private static char GetDispensationGeneratingShortestIncorporation(AlleleCombinations alleleCombinations, char initialSuggestion, char nextDispensation)
        {
            // Each candidate is tried on a fresh clone, so the second trial does not include the
            // first and the real combination is untouched.
            var clonedAlleleCombinations = (AlleleCombinations)alleleCombinations.Clone();
            clonedAlleleCombinations.Dispensate(initialSuggestion);
            var initialSuggestionFurthestPosition = clonedAlleleCombinations.GetFurthestAllelePosition();
            clonedAlleleCombinations = (AlleleCombinations)alleleCombinations.Clone();
            clonedAlleleCombinations.Dispensate(nextDispensation);
            var nextDispensationFurthestPosition = clonedAlleleCombinations.GetFurthestAllelePosition();
            if (initialSuggestionFurthestPosition > nextDispensationFurthestPosition)
            {
                return nextDispensation;
            }

            if (initialSuggestionFurthestPosition < nextDispensationFurthestPosition)
            {
                return initialSuggestion;
            }

            // Equal furthest positions count as not comparable.
            return '\0';
        }

        /// <summary>
        /// Place blank dispensations in an inappropriate fashion.
        /// This is to prevent later stages to place blanks in a manner so the dispensation
        /// order gets worse then anticipated.
        /// </summary>
        /// <param name="sequenceToanalyze">Sequence to generate blanks from.</param>
        /// <param name="dispensationOrder">Dispensation order to generate blanks from.</param>
        /// <param name="parameters">Parameter set to use.</param>
        /// <returns>An Altered dispensation order (with added blanks).</returns>
        protected virtual string AddBlankDispensations(Sequence sequenceToanalyze, string dispensationOrder, DispensationOrderGenerationParameters parameters)
        {
            // If we haven't found a dispensation order yet, we don't bother with adding blanks.
            if (dispensationOrder.Length > 0)
            {
                try
                {
                    var histogram = new TheoreticalHistogram(sequenceToanalyze, dispensationOrder);

                    // Go over the dispensation order and add blanks in a way that's not optimal.
                    var dispOrderWithBlanks = new StringBuilder();
                    var firstBaseIsBlank = false;
                    var firstSubSequence = true;
                    var distToPreviousBlank = 0;
                    var blanksUsed = new List<char>();
                    // The preference string is rotated by every GenerateBlankDispensation call, so
                    // blanks chosen earlier in this pass move to the back for later ones.
                    var preferredOrder = GetPreferredBlankOrder(histogram, parameters);
                    foreach (SequenceRegion variableRegion in histogram.Regions)
                    {
                        var previousRegion = variableRegion.Previous as SequenceRegion;
                        if (variableRegion is OutOfPhaseRegion)
                        {
                            // A blank is considered only before an out-of-phase region and once
                            // something has already been appended. It also needs either the first
                            // such region or at least ShortestDistanceBetweenBlanks dispensations
                            // since the last blank.
                            if (dispOrderWithBlanks.Length > 0 && (firstSubSequence || distToPreviousBlank >= parameters.ShortestDistanceBetweenBlanks))
                            {
                                // This is '\0' when only one dispensation has been appended so
                                // far.
                                var previousLastDisp = dispOrderWithBlanks.Length > 1 ? dispOrderWithBlanks[dispOrderWithBlanks.Length - 2] : '\0';
                                var lastDisp = dispOrderWithBlanks[dispOrderWithBlanks.Length - 1];
                                // No blank goes between two identical dispensations, and one goes
                                // only after an in-phase region.
                                if (previousLastDisp != lastDisp && previousRegion is InPhaseRegion)
                                {
                                    var avoidedBlanks = GetAvoidedBlanks(variableRegion);
                                    var previousOutOfPhase = previousRegion.Previous as OutOfPhaseRegion;
                                    char blank;

                                    // We place the blank where there is a risk that the sequence will switch from out of phase to in phase, and
                                    // therefore changing the sequencing slope.
                                    if (previousRegion.Length == 1 && previousOutOfPhase != null)
                                    {
                                        // After a one-dispensation in-phase region that directly
                                        // follows an out-of-phase region, the last bases of that
                                        // region's alleles are excluded, together with the last
                                        // dispensation.
                                        var previousAlleleBases = GetLastBasesInAllAlleles(previousOutOfPhase.Alleles);
                                        var nextBlankStrings = new[] { lastDisp };
                                        blank = GenerateBlankDispensation(previousAlleleBases, nextBlankStrings, avoidedBlanks, ref preferredOrder);
                                    }
                                    else
                                    {
                                        char[] previousBlankStrings;
                                        if (previousLastDisp != '\0')
                                        {
                                            previousBlankStrings = new[] { previousLastDisp };
                                        }
                                        else
                                        {
                                            // With no earlier dispensation, the blank becomes the
                                            // first base of the order, so no extra leading blank
                                            // is added below.
                                            previousBlankStrings = new char[0];
                                            firstBaseIsBlank = true;
                                        }

                                        var nextBlankStrings = new[] { lastDisp };
                                        blank = GenerateBlankDispensation(previousBlankStrings, nextBlankStrings, avoidedBlanks, ref preferredOrder);
                                    }

                                    if (blank != '\0')
                                    {
                                        blanksUsed.Add(blank);
                                        distToPreviousBlank = 1;
                                        // The blank goes in front of the last appended
                                        // dispensation, so "ACG" with blank T becomes "ACTG". The
                                        // distance restarts at 1 to count the blank's own slot.
                                        dispOrderWithBlanks.Insert(dispOrderWithBlanks.Length - 1, blank);
                                    }
                                }
                            }

                            firstSubSequence = false;
                        }

                        // The distance grows by the number of dispensations in each region.
                        distToPreviousBlank += variableRegion.Length;
                        dispOrderWithBlanks.Append(variableRegion.DispensationOrder);
                    }

                    if (!firstBaseIsBlank)
                    {
                        // The leading blank avoids only the first blank placed in the loop. No
                        // earlier base exists, so nothing is excluded on that side.
                        var allBasesUsedAsBlanks = blanksUsed.Count > 0 ? new[] { blanksUsed[0] } : new char[0];
                        var previousBlankBases = new char[0];
                        if (sequenceToanalyze.SubSequences.Count > 0 && sequenceToanalyze.SubSequences[0] is Polymorphism)
                        {
                            // We make the first base in the sequence a potential blank, since the previous position is a empty.
                            var nextBlankBases = sequenceToanalyze.GetNextNucleotidesInAllAlleles(new SequencePosition(-1, -1));
                            var blank = GenerateBlankDispensation(previousBlankBases, nextBlankBases, allBasesUsedAsBlanks, ref preferredOrder);
                            if (blank != '\0')
                            {
                                dispOrderWithBlanks.Insert(0, blank);
                            }
                        }
                        else
                        {
                            // Otherwise only the first dispensation of the order is excluded.
                            var nextBlankString = new[] { dispOrderWithBlanks[0] };
                            var blank = GenerateBlankDispensation(previousBlankBases, nextBlankString, allBasesUsedAsBlanks, ref preferredOrder);
                            if (blank != '\0')
                            {
                                dispOrderWithBlanks.Insert(0, blank);
                            }
                        }
                    }

                    return dispOrderWithBlanks.ToString();
                }
                catch (AnalysisException e)
                {
                    // Analysis errors are rewrapped and keep only their message.
                    throw new DispensationOrderException(e.Message);
                }
            }

            return dispensationOrder;
        }

        /// <summary>
        /// Generate a blank disp value that does not produce incorporation.
        /// </summary>
        /// <param name="previousBases">List of preceeding bases.</param>
        /// <param name="nextBases">List of next signals.</param>
        /// <param name="avoidedBlanks">List of dispensation values not to use.</param>
        /// <param name="preferredBlanks">List of preferred dispensation values to use, ordered from most preferable to least preferable.</param>
        /// <returns>A blank disp value.</returns>
        protected static char GenerateBlankDispensation(char[] previousBases, char[] nextBases, char[] avoidedBlanks, ref string preferredBlanks)
        {
            // Don't allow any base next to a polymorphism.
            var notAllowed = new List<char>();
            // The first tier excludes the next bases, the previous bases and the avoided blanks.
            foreach (var nextBase in nextBases)
            {
                notAllowed.Add(nextBase);
            }

            foreach (var previousBase in previousBases)
            {
                notAllowed.Add(previousBase);
            }

            foreach (var avoidedBase in avoidedBlanks)
            {
                notAllowed.Add(avoidedBase);
            }

            // The second tier drops the avoided blanks but still excludes both neighbours.
            var notAllowedNext = new List<char>();
            foreach (var nextBase in nextBases)
            {
                notAllowedNext.Add(nextBase);
            }

            foreach (var previousBase in previousBases)
            {
                notAllowedNext.Add(previousBase);
            }

            // The last tier excludes only the next bases.
            var notAllowedPrevious = new List<char>();
            foreach (var nextBase in nextBases)
            {
                notAllowedPrevious.Add(nextBase);
            }

            // &#2211;xi is prefered above all else, and then &#2211;mi
            var nextBlank = '\0';
            foreach (var blank in preferredBlanks)
            {
                if (TestDispensation(blank, notAllowed))
                {
                    nextBlank = blank;
                    break;
                }
            }

            // If preference is not found above we try &#2211;mi because then no other polymorphism is stuck between the two
            // blanks, and that will help iterative refinements algorithms to be able to give better dispensation orders.
            if (nextBlank == '\0')
            {
                // This is tried only when the first tier found nothing.
                foreach (var blank in preferredBlanks)
                {
                    if (TestDispensation(blank, notAllowedNext))
                    {
                        nextBlank = blank;
                        break;
                    }
                }
            }

            if (nextBlank == '\0')
            {
                // If this tier also fails, the result is '\0' and no blank is placed.
                foreach (var blank in preferredBlanks)
                {
                    if (TestDispensation(blank, notAllowedPrevious))
                    {
                        nextBlank = blank;
                        break;
                    }
                }
            }

            // We put the disp letter to the end of the preference list to prevent it from being used often
            // for a while.
            if (nextBlank != 0 && preferredBlanks.Contains(nextBlank.ToString()))
            {
                preferredBlanks = preferredBlanks.Replace(nextBlank.ToString(), string.Empty);
                preferredBlanks += nextBlank;
            }

            return nextBlank;
        }

        /// <summary>
        /// Check if a given disp value is allowed, or if it's in the list of not-allowed-values.
        /// </summary>
        /// <param name="testBase">Base to test.</param>
        /// <param name="notAllowedBases">List of not allowed disp values.</param>
        /// <returns>A value indication whether the given dispenstion value is not allowed.</returns>
        protected static bool TestDispensation(char testBase, List<char> notAllowedBases)
        {
            // The result is true when the base is not in the list, meaning it is allowed. An empty
            // list allows every base.
            foreach (var notAllowedBase in notAllowedBases)
            {
                if (testBase == notAllowedBase)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the first dispensation value in all supplied alleles.
        /// </summary>
        /// <param name="alleles">Alleles to get first dispensation from.</param>
        /// <returns>An array of all first dispensation values, in the same order the alleles were supplied.</returns>
        protected static char[] GetFirstBasesInAllAlleles(StringCollection alleles)
        {
            // An empty allele leaves '\0' in its slot, so the array keeps one entry per allele in
            // input order.
            var firstBases = new char[alleles.Count];
            var i = 0;
            foreach (string allele in alleles)
            {
                if (allele.Length > 0)
                {
                    firstBases[i] = allele[0];
                }

                i++;
            }

            return firstBases;
        }

        /// <summary>
        /// Get the last dispensation value in all supplied alleles.
        /// </summary>
        /// <param name="alleles">Alleles to get last dispensation from.</param>
        /// <returns>An array of all last dispensation values, in the same order the alleles were supplied.</returns>
        protected static char[] GetLastBasesInAllAlleles(StringCollection alleles)
        {
            // An empty allele leaves '\0' in its slot, so the array keeps one entry per allele in
            // input order.
            var lastBases = new char[alleles.Count];
            var i = 0;
            foreach (string allele in alleles)
            {
                if (allele.Length > 0)
                {
                    lastBases[i] = allele[allele.Length - 1];
                }

                i++;
            }

            return lastBases;
        }
    }
}
