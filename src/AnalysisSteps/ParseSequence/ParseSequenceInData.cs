/*
 * Supplies the sequence text to the parse-sequence step and also exposes it through
 * ITheoreticalDataProvider, so this object can be passed wherever such a provider is expected. It
 * is built either from another provider, whose sequence is copied at construction, or directly
 * from a string.
 */
using System;
using Sellezo.PyroSmart.Analysis;
using Sellezo.PyroSmart.Analysis.AnalysisSteps;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ParseSequence
{
	//------------------------------------------------------------------------+
	// Class   : ParseSequenceInData
	// Purpose : In data for the Parse Sequences analysis step
	//------------------------------------------------------------------------*/
	public class ParseSequenceInData : IAnalysisStepInData, ITheoreticalDataProvider
	{
		private string m_sequenceToAnalyze;
		public ParseSequenceInData(ITheoreticalDataProvider analysisIndata)
		{
			if (analysisIndata == null)
				throw new ArgumentNullException("analysisIndata");

			// The sequence is read once, so a later change in the source provider is not seen
			// here.
			m_sequenceToAnalyze = analysisIndata.SequenceToAnalyze;
		}

		/// <summary>
		/// Unlike the provider constructor, this one accepts null.
		/// </summary>
		public ParseSequenceInData(string sequenceToAnalyze)
		{
			m_sequenceToAnalyze = sequenceToAnalyze;
		}

		/*------------------------------------------------------------------------+
		  Properties
		  ------------------------------------------------------------------------*/
		/// <summary>
		/// Sequence to be analyzed
		/// </summary>
		public string SequenceToAnalyze
		{
			get { return m_sequenceToAnalyze; }
			set { m_sequenceToAnalyze = value; }
		}
	}
}
