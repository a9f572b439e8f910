using System;
using System.Collections.Generic;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Exceptions;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.PolymorphismCalculation
{
    public class PolymorphismCalculationAnalysis : BaseAnalysisStep
    {
        #region constructor

        public PolymorphismCalculationAnalysis()
        {
        }
        #endregion

        #region protected static methods

        protected static bool HasSufficientDataToPerformAnalysis(TheoreticalHistogram theoreticalHistogram, int[] realPeaks, double realPeakLevel, PolymorphismCalculationParameters parameters)
        {
            if (theoreticalHistogram != null && realPeaks != null && parameters != null)
            {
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
                int numberOfChecksForSufficientData = System.Math.Min(parameters.NrOfInsufficientDataDispensations, realPeaks.Length);

                for (int i = 0; i < numberOfChecksForSufficientData; i++)
                {
                    if (i < theoreticalHistogramLength && theoreticalHistogram[i].GetIdealIntensity() > 0)
                    {
                        sufficientDataDispensations++;

                        if (realPeaks[i] == 0)
                        {
                            zeroPeaks++;
                        }
                    }
                }

                int numberOfZeroPeaksLimit = (int)System.Math.Ceiling(parameters.InsufficientDataWarningPercentage * sufficientDataDispensations);

                return zeroPeaks <= numberOfZeroPeaksLimit;
            }
            return false;
        }


        protected static void SetResult(Polymorphism polyOfTheRegion, PolymorphismAnalysisResult result)
        {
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
                    double compressedIntensity = parameters.Compress(intensity);

                    theoreticalAlternative.SetIntensity(i, compressedIntensity);
                }
            }
        }

        protected static TheoreticalAlternative[] GetCompensatedAndNormalizedTheoreticalAlternatives(TheoreticalAlternative[] theoreticalAlternatives)
        {
            if (theoreticalAlternatives != null)
            {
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
                    double templateScaleFactor = theoreticalAlternative.GetScaleFactor(0);

                    for (int i = 0; i < theoreticalAlternative.Length; i++)
                    {
                        double conversionFactor = theoreticalAlternative.GetScaleFactor(i) / templateScaleFactor;

                        theoreticalAlternative.SetIntensity(i, (theoreticalAlternative.GetIntensity(i) + theoreticalAlternative.GetNonSpecificSignalSubstraction(i))
                            * theoreticalAlternative.GetCompressionFactor(i) * conversionFactor);
                    }
                }
            }
        }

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

                if (!variableBaseAlternativeDictionary.ContainsKey(nucleotide.ToString()))
                {
                    int currentAlternative = 0;
                    int variableAlternativePosition = -1;

                    foreach (TheoreticalAlternative alternative in polyRegion.TheoreticalAlternatives)
                    {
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

                    if (Math.Abs(currentMax - currentMin) > 0.01 && variableAlternativePosition != -1)
                    {
                        variableBaseAlternativeDictionary.Add(nucleotide.ToString(), polyRegion.TheoreticalAlternatives[variableAlternativePosition]);
                    }
                }
            }

            foreach (KeyValuePair<string, TheoreticalAlternative> variableStretch in variableBaseAlternativeDictionary)
            {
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
                for (int i = start; i < start + length; i++)
                {
                    if (realPeaks[i] == 1)
                        containsOnePeak = true;
                }

                double realPeakSum;
                GetSignalToNoiseAdjustedSignalValues(regionPeaks, regionSignalToNoise, parameters, out realPeakSum);

                bool hasPeakFirst = false;
                if (realPeakSum > 0)
                    hasPeakFirst = true;

                bool hasPeakSecond = false;
                double limit = ((OutOfPhaseRegion)region).GetAverageScaleFactor() * parameters.PeakDetectionLimit;

                if (regionPeaks.GetPeakSum() >= limit)
                {
                    hasPeakSecond = true;
                }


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
                    signalToNoiseAdjustedSignalValues[i] = signalToNoiseValues[i] > parameters.PolymorphismSignalToNoiseLimit ? signalToNoiseAdjustedSignalValues[i] : 0;
                    realPeakSum += signalToNoiseAdjustedSignalValues[i];
                }

                return signalToNoiseAdjustedSignalValues;
            }

            return signalValues;
        }
        #endregion
    }
}
