using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration
{
    /// <summary>
    /// Generates the dispensation order of a variable position assay.
    /// </summary>
    public class VariablePositionDispensationOrderGenerationAnalysis : DispensationOrderGenerationAnalysis
    {
        /// <summary>
        /// Generates the dispensation order of a sequence and validates it.
        /// </summary>
        /// <param name="inData">The sequence to analyze.</param>
        /// <param name="parameters">Dispensation order generation parameters.</param>
        /// <returns>The dispensation order, with the messages of the generation and the validation.</returns>
        public static DispensationOrderGenerationResult Calculate(DispensationOrderGenerationInData inData, DispensationOrderGenerationParameters parameters)
        {
            var analysis = new VariablePositionDispensationOrderGenerationAnalysis();
            List<string> messages;
            var dispensationOrder = analysis.GenerateDispOrder(inData.SequenceToAnalyze, out messages, parameters);
            ConstraintError error;
            foreach (var warning in CheckConstraints(new TheoreticalHistogram(inData.SequenceToAnalyze, dispensationOrder), parameters, out error))
            {
                messages.Add(warning.Message);
            }

            if (error != null)
            {
                messages.Add(error.Message);
            }

            return new DispensationOrderGenerationResult(dispensationOrder, messages);
        }

        /// <summary>
        /// A run at least MinPeakMultiplicityForDoubleDispensation long is dispensed twice (a dispensation that
        /// incorporated nothing is no run, so the double dispensation is not repeated).
        /// </summary>
        protected override char ApplyHomopolymerRule(int nrOfIncorporatedBases, char previousDispensation, char initialSuggestion, DispensationOrderGenerationParameters parameters)
        {
            if (nrOfIncorporatedBases > 0 && nrOfIncorporatedBases >= parameters.MinPeakMultiplicityForDoubleDispensation)
            {
                return previousDispensation;
            }

            return initialSuggestion;
        }

        /// <summary>
        /// Nothing to change for variable position assays: the suggestion already keeps the alleles as close as they can be.
        /// </summary>
        protected override char ApplyOutOfPhaseRule(Sequence sequenceToAnalyze, SequencePosition nextDispensationPosition, char initialSuggestion)
        {
            return initialSuggestion;
        }

        /// <summary>
        /// Nothing to change for variable position assays: the bases are dispensed in the order of the sequence.
        /// </summary>
        protected override char ApplyOrderRule(Sequence sequenceToAnalyze, SequencePosition nextDispensationPosition, char initialSuggestion)
        {
            return initialSuggestion;
        }

        /// <summary>
        /// The preferred forward blank order, then the bases of the preferred reverse blank order not yet in it.
        /// </summary>
        protected override string GetPreferredBlankOrder(TheoreticalHistogram theoreticalHistogram, DispensationOrderGenerationParameters parameters)
        {
            var preferredBlankOrder = VarPosUserScopedDispensationSpecificParameters.Value.PreferredForwardBlankOrder;
            foreach (var nucleotide in VarPosUserScopedDispensationSpecificParameters.Value.PreferredReverseBlankOrder)
            {
                if (preferredBlankOrder.IndexOf(nucleotide) < 0)
                {
                    preferredBlankOrder += nucleotide;
                }
            }

            return preferredBlankOrder;
        }

        /// <summary>
        /// The bases the alleles of the region incorporate.
        /// </summary>
        protected override char[] GetAvoidedBlanks(SequenceRegion variableRegion)
        {
            var avoidedBlanks = new List<char>();
            foreach (string allele in variableRegion.Alleles)
            {
                foreach (var nucleotide in allele)
                {
                    if (!avoidedBlanks.Contains(nucleotide))
                    {
                        avoidedBlanks.Add(nucleotide);
                    }
                }
            }

            return avoidedBlanks.ToArray();
        }

        public override bool ValidateDispOrder(string sequence, string dispensationOrder, DispensationOrderGenerationParameters parameters, out ConstraintError error)
        {
            return ValidateDispOrder(new Sequence(sequence), dispensationOrder, parameters, out error);
        }

        public override bool ValidateDispOrder(Sequence sequence, string dispensationOrder, DispensationOrderGenerationParameters parameters, out ConstraintError error)
        {
            CheckConstraints(new TheoreticalHistogram(sequence, dispensationOrder), parameters, out error);
            return error == null;
        }

        /// <summary>
        /// Runs the constraints on the theoretical histogram of a dispensation order.
        /// </summary>
        /// <param name="histogram">The theoretical histogram.</param>
        /// <param name="parameters">Dispensation order generation parameters.</param>
        /// <param name="error">The error when there are too few reference peaks, else null.</param>
        /// <returns>The warnings.</returns>
        private static List<ConstraintResult> CheckConstraints(TheoreticalHistogram histogram, DispensationOrderGenerationParameters parameters, out ConstraintError error)
        {
            ConstraintResult result;
            error = null;
            if (!new NrOfConstantPeaksConstraint(parameters.MinimalNumberOfReferencePeaks).Validate(histogram, out result))
            {
                error = (ConstraintError)result;
            }

            var warnings = new List<ConstraintResult>();
            var warningConstraints = new IConstraint<TheoreticalHistogram>[]
            {
                new DispensationOrderLengthConstraint(parameters.DispensationOrderLengthWarningLimit),
                new OutOfPhaseLengthConstraint(parameters.LongOutOfPhaseStretchLimit),
                new InDelOutOfPhaseLengthConstraint(parameters.InDelHomopolymerWarningLimit)
            };
            foreach (var constraint in warningConstraints)
            {
                if (!constraint.Validate(histogram, out result))
                {
                    warnings.Add(result);
                }
            }

            return warnings;
        }
    }
}
