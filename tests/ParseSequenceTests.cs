/*
 * Tests sequence parsing: how the notation becomes conserved pieces, polymorphisms and in-dels,
 * and which polymorphisms are marked for analysis. It also checks that malformed text reports a
 * position, and how GetNextPosition walks one allele across pieces, skipping empty ones.
 */
using System.Linq;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Exceptions;
using Xunit;

namespace Sellezo.PyroSmart.Analysis.Tests
{
    public class ParseSequenceTests
    {
        /// <summary>
        /// Only AnalyzePolymorphismIndexes is set on the parameters; a null argument is passed
        /// through unchanged.
        /// </summary>
        private static Sequence Parse(string text, int[] analyzeIndexes = null)
        {
            var parameters = new ParseSequenceParameters { AnalyzePolymorphismIndexes = analyzeIndexes };
            return ParseSequenceAnalysis.Calculate(new ParseSequenceInData(text), parameters).ParsedS2A;
        }

        /// <summary>
        /// Pieces: conserved bases as they are, a polymorphism as [a/b], an in-del as &lt;a/b&gt;.
        /// </summary>
        [Theory]
        [InlineData("GAC/TTA", "GA [C/T] TA")]
        [InlineData("CT[TA/-]GG", "CT <TA/> GG")]
        [InlineData("AC/T/GA", "A [C/T/G] A")]
        public void ParsesNotationIntoPieces(string text, string expected)
        {
            // InDel is tested before Polymorphism, so an in-del gets angle brackets even if it
            // also matches Polymorphism.
            var pieces = Parse(text).SubSequences.Select(p =>
            {
                var alleles = string.Join("/", p.Alleles.Cast<string>());
                return p is InDel ? "<" + alleles + ">" : p is Polymorphism ? "[" + alleles + "]" : alleles;
            });

            Assert.Equal(expected, string.Join(" ", pieces));
        }

        [Fact]
        public void AnalyzesOnlyTheChosenPolymorphism()
        {
            // The text holds three polymorphisms: A/C, G/T and C/T. Index 1 marks the second one,
            // so the indexes are zero-based.
            var sequence = Parse("A/CGG/TAC/T", new[] { 1 });

            Assert.Equal(new[] { false, true, false }, sequence.SubSequences.OfType<Polymorphism>().Select(p => p.Analyze));
        }

        [Theory]
        [InlineData("AC[T/G", "position 3")]
        [InlineData("AXG", "position 2")]
        [InlineData("A[C/T]/G", "position 7")]
        public void MalformedNotationNamesThePosition(string text, string position)
        {
            var e = Assert.Throws<AnalysisException>(() => Parse(text));

            // The expected positions are one-based indexes of the offending character: the
            // unclosed [ in AC[T/G, the X in AXG, and the slash after ] in A[C/T]/G.
            Assert.Contains(position, e.Message);
        }

        /// <summary>
        /// An allele read through an empty piece (a deleted allele) goes on to the next piece, and positions order
        /// by piece first.
        /// </summary>
        [Fact]
        public void NextPositionSkipsEmptyPiecesAndEndsWithNull()
        {
            var allele = new Sequence(new SubSequence[] { new ConservedSequence("A"), new ConservedSequence(""), new ConservedSequence("C") });

            // (-1, -1) stands before the first piece, so the first call lands on the A.
            var first = allele.GetNextPosition(new SequencePosition(-1, -1));
            var second = allele.GetNextPosition(first);

            Assert.Equal('C', allele[second]);
            Assert.True(first < second && second == new SequencePosition(2, 0));
            // Past the last base of the last piece, no position remains.
            Assert.Null(allele.GetNextPosition(second));
        }
    }
}
