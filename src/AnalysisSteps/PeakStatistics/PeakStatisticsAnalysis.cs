/*
 * Appends per-well peak measurements as semicolon-separated rows to two text files in the current
 * directory; the returned result carries no data. Calculate first writes ratios of adjacent peaks
 * whose GetIdealIntensity is 1, then peaks at homopolymer or flagged positions normalized by
 * nearby such peaks. Both writers take their flags from GetPlusShiftPosition and write nothing
 * when the signal and theoretical histogram lengths differ.
 */
using System.Linq;
using Sellezo.PyroSmart.Analysis.Structures;
using System.IO;
using System.Windows.Forms;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.DispensationOrderGeneration;
using Sellezo.PyroSmart.Utils;


namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PeakStatistics
{
    public class PeakStatisticsAnalysis : BaseAnalysisStep
    {
        #region Instance Fields (1) 

        /// <summary>
        /// Single peak rows stop at the first position whose GetMinMaxIdealIntensity().Value2
        /// reaches this value.
        /// </summary>
        private const int homopolymerMultiplicity = 100;
        #endregion Instance Fields 

        #region Constructors (1) 

        public PeakStatisticsAnalysis()
        {
            
        }

        #endregion Constructors 

        #region Methods (3) 

		public static PeakStatisticsResult Calculate(PeakStatisticsInData inData, PeakStatisticsParameters parameters)
		{
			Histogram signalValues = inData.SignalValues;
			TheoreticalHistogram idealTheoreticalHistogram = inData.IdealTheoreticalHistogram;

			GetSinglePeakStatistics(parameters, signalValues, idealTheoreticalHistogram, inData.TotalQuality);
			GetHomopolymerStatistics(parameters, signalValues, idealTheoreticalHistogram, inData.TotalQuality);

			return new PeakStatisticsResult();
		}

		private static void GetHomopolymerStatistics(PeakStatisticsParameters parameters,
			Histogram signalValues, TheoreticalHistogram idealTheoreticalHistogram, Quality totalQuality)
		{
            // Positions index both histograms in parallel, so a length mismatch returns before the
            // file is opened.
            if (signalValues.Length != idealTheoreticalHistogram.Length) return;

			bool[] plusHasAPosition = GetPlusShiftPosition(signalValues, idealTheoreticalHistogram);

			string path = Directory.GetCurrentDirectory();
			string completePath = Path.Combine(path, "homopolymerStatistics.txt");

			// Append mode keeps earlier rows and creates the file when it is absent.
			FileStream fs = new FileStream(completePath, FileMode.Append, FileAccess.Write);
			StreamWriter sw = new StreamWriter(fs);

			for (int i = 0; i < signalValues.Length; i++)
			{
				double averageIntensity = 0;
				string baseBeforeCorrection = string.Empty;

				double idealIntensity = idealTheoreticalHistogram[i].GetIdealIntensity();

				if (plusHasAPosition[i] == true || idealIntensity > 1)
				{
					// Scans back up to three positions, summing signals where GetIdealIntensity is
					// 1 (A scaled by APeakAdjustmentFactor) and noting their bases, nearest first.
					for (int j = i - 1; j >= 0 && j >= i - 3; j--)
					{
						if (idealTheoreticalHistogram[j].GetIdealIntensity() == 1)
						{
							averageIntensity = averageIntensity + (signalValues.GetDispensation(j) == 'A'
								? signalValues[j] * parameters.APeakAdjustmentFactor
								: signalValues[j]);
							baseBeforeCorrection = baseBeforeCorrection + idealTheoreticalHistogram[j].Dispensation;
						}
					}

					// The '-' splits the bases before from those after and makes the string one
					// longer than the number of contributing peaks.
					baseBeforeCorrection = baseBeforeCorrection + '-';

					for (int j = i + 1; j <= i + 3 && j < signalValues.Length; j++)
					{
						if (idealTheoreticalHistogram[j].GetIdealIntensity() == 1)
						{
							averageIntensity = averageIntensity + (signalValues.GetDispensation(j) == 'A'
								? signalValues[j] * parameters.APeakAdjustmentFactor
								: signalValues[j]);
							baseBeforeCorrection = baseBeforeCorrection + idealTheoreticalHistogram[j].Dispensation;
						}
					}

					// At least one neighbouring peak contributed, so the count in the divisor
					// below is at least one.
					if (baseBeforeCorrection.Length > 1)
					{
						double intensity = signalValues.GetDispensation(i) == 'A'
							? signalValues[i] * parameters.APeakAdjustmentFactor
							: signalValues[i];
						string runName = parameters.RunName;
						int wellNr = parameters.WellNr;
						string position = i.ToString();
						string baseToNormalize = idealTheoreticalHistogram[i].Dispensation.ToString();
						string baseInPosition = baseBeforeCorrection;

						// Peak over neighbour mean: intensity 2.0, neighbour sum 3.0, string
						// "TC-G" (length 4, three peaks) gives 2.0 / (3.0 / 3) = 2.0.
						double normalizedIntensity = intensity / (averageIntensity / (baseBeforeCorrection.Length - 1));

						sw.WriteLine(runName + ";" + wellNr + ";" + position + ";" +
							idealIntensity + ";" + baseToNormalize + ";" + baseInPosition + ";" +
							normalizedIntensity + ";" + totalQuality);
					}
				}
			}

			sw.Close();
			fs.Close();
		}

		private static void GetSinglePeakStatistics(PeakStatisticsParameters parameters,
			Histogram signalValues, TheoreticalHistogram idealTheoreticalHistogram, Quality totalQuality)
		{
            if (signalValues.Length != idealTheoreticalHistogram.Length) return;

			bool[] plusHasAPosition = GetPlusShiftPosition(signalValues, idealTheoreticalHistogram);

			string path = Directory.GetCurrentDirectory();
			string completePath = Path.Combine(path, "singlePeakStatistics.txt");

			FileStream fs = new FileStream(completePath, FileMode.Append, FileAccess.Write);
			StreamWriter sw = new StreamWriter(fs);

			// Stops one short of the end because each row reads position i + 1.
			for (int i = 0; i < signalValues.Length -1; i++)
			{
				if (idealTheoreticalHistogram[i].GetMinMaxIdealIntensity().Value2 >= homopolymerMultiplicity)
				{
					break;
				}

				// Only unflagged positions where this and the next position both have
				// GetIdealIntensity equal to 1.
				if (plusHasAPosition[i] == false &&
							idealTheoreticalHistogram[i].GetIdealIntensity() == 1 &&
							idealTheoreticalHistogram[i + 1].GetIdealIntensity() == 1 )
				{
					string runName = parameters.RunName;
					int wellNr = parameters.WellNr;
					string position = i.ToString();
					string baseToNormalize = idealTheoreticalHistogram[i].Dispensation.ToString() + idealTheoreticalHistogram[i + 1].Dispensation.ToString();
					double normalizedIntensity = signalValues[i] / signalValues[i + 1];

					sw.WriteLine(runName + ";" + wellNr + ";" + position + ";" +
						baseToNormalize + ";" + normalizedIntensity + ";" + totalQuality);
				}
			}

			sw.Close();
			fs.Close();
		}


		/// <summary>
		///  Plus in front of the measured dispensation
		/// </summary>
		private static bool[] GetPlusShiftPosition(Histogram signalValues, TheoreticalHistogram idealTheoreticalHistogram)
		{
			bool[] plusHasAPosition = new bool[idealTheoreticalHistogram.Length];

			for (int i = 0; i < signalValues.Length; i++)
			{
				if (idealTheoreticalHistogram[i].GetMinMaxIdealIntensity().Value2 > 0)
				{
					// Only interior positions can serve as i, because a preceding base and a later
					// position are both needed.
					if (i > 0 && i < signalValues.Length - 1)
					{
						char baseBefore = idealTheoreticalHistogram[i-1].Dispensation;

						// Examines only the next position with non-zero Value2, flagging both when
						// its measured dispensation equals the ideal base before i. E.g. ideal
						// bases T,A,C,T with C at zero: at i=1 baseBefore is T, j skips to 3,
						// which dispenses T, so 1 and 3 are flagged.
						for (int j = i + 1; j < signalValues.Length; j++)
						{
							if (idealTheoreticalHistogram[j].GetMinMaxIdealIntensity().Value2 > 0)
							{
								if (signalValues.GetDispensation(j) == baseBefore)
								{
									plusHasAPosition[i] = true;
									plusHasAPosition[j] = true;
								}
								break;
							}
						}
					}
				}
			}

			return plusHasAPosition;
		}

        #endregion Methods 
    }
}
