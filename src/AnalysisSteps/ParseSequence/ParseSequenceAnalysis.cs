using System;
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence
{
  /// <summary>
  /// Perform analysis step to identify the points of polymorphisms in a sequence and set the Analyze property in each
  /// Polymorphism instance.
  /// </summary>
  public class ParseSequenceAnalysis : BaseAnalysisStep
  {
    #region Construction

    public ParseSequenceAnalysis()
    {
    }

    #endregion

    #region Public Methods (IAnalysisStep)

    /// <summary>
    /// Perform the calculations
    /// </summary>
    /// <param name="inData">The input data.</param>
    /// <param name="parameters">Parameters to use in the calculations.</param>
    /// <returns>The result data from the calculations.</returns>
    public static ParseSequenceResult Calculate(ParseSequenceInData inData, ParseSequenceParameters parameters)
    {
      if (inData == null)
        throw new ArgumentNullException("inData");

      Sequence parsedSequenceToAnalyze = new Sequence(inData.SequenceToAnalyze);

      SetAnalyzePolymorphism(parsedSequenceToAnalyze, parameters);

      return new ParseSequenceResult(parsedSequenceToAnalyze);
    }

    #endregion


    /// <summary>
    /// Marks polymorphism number i for analysis when i appears in AnalyzePolymorphismIndexes. Only
    /// Polymorphism subsequences are counted. The indexes must be ascending because j only advances
    /// on a match, so {2, 0} marks only polymorphism 2. Example: {0, 2} over four polymorphisms
    /// marks 0 and 2 and clears 1 and 3. An empty array clears all flags, and null leaves every
    /// flag as it was.
    /// </summary>
    private static void SetAnalyzePolymorphism(Sequence parsedSequenceToAnalyze, ParseSequenceParameters parameters)
    {
      if (parameters.AnalyzePolymorphismIndexes != null)
      {
        int highlightedPolyIndex = -1;

        int i = 0;
        int j = 0;

        foreach (SubSequence subSeq in parsedSequenceToAnalyze.SubSequences)
        {
          if (j < parameters.AnalyzePolymorphismIndexes.Length) highlightedPolyIndex = parameters.AnalyzePolymorphismIndexes[j];

          if (subSeq is Polymorphism)
          {
            Polymorphism polymorphism = (subSeq as Polymorphism);

            if (i == highlightedPolyIndex)
            {
              polymorphism.Analyze = true;
              j++;
            }
            else
              polymorphism.Analyze = false;
            i++;
          }
        }
      }
    }
  }
}
