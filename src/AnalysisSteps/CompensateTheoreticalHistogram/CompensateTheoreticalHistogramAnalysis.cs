using System;
using Sellezo.PyroSmart.Analysis.Structures;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.CompensateTheoreticalHistogram
{
    /// <summary>
    /// Performs the compensation for the given theoretical histogram.
    /// </summary>
    public class CompensateTheoreticalHistogramAnalysis : BaseAnalysisStep
    {
        #region Constructor

        public CompensateTheoreticalHistogramAnalysis()
        {
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Calculates the compensated theoretical histogram.
        /// </summary>
        /// <param name="inData">Analysis input data (theoretical histogram).</param>
        /// <param name="parameters">Parameters for compensation.</param>
        /// <returns>Results from the Compensate theoretical histogram calculation.</returns>
        public static CompensateTheoreticalHistogramResult Calculate(CompensateTheoreticalHistogramInData inData, CompensateTheoreticalHistogramParameters parameters)
        {
            if (inData == null) throw new ArgumentNullException("inData");
            if (parameters == null) throw new ArgumentNullException("parameters");

            TheoreticalHistogram compensatedTheoreticalHistogram = CompensateHistogram(inData.TheoreticalHistogram, parameters);

            return new CompensateTheoreticalHistogramResult(compensatedTheoreticalHistogram);
        }

        /// <summary>
        /// Gets the compensated histogram.
        /// </summary>
        private static TheoreticalHistogram CompensateHistogram(TheoreticalHistogram theoreticalHistogram, CompensateTheoreticalHistogramParameters parameters)
        {
            // The compression factors and subtractions are written to this clone;
            // theoreticalHistogram itself is read only for Clone() and Length.
            TheoreticalHistogram compensatedTheoreticalHistogram = theoreticalHistogram.Clone() as TheoreticalHistogram;
            // Without a subtraction array a zero array as long as the histogram is used, so every
            // sik is 0.
            double[] sikH = parameters.NonspecificSignalSubtraction != null ? parameters.NonspecificSignalSubtraction : new double[theoreticalHistogram.Length];

            // Counts dispensations over all regions in turn. It advances once per k, so all
            // alternatives at one dispensation share the same sikH entry.
            int dispensationIndex = 0;

            //for Q (all values of q) in the theoretical histogram
            foreach (SequenceRegion r in (compensatedTheoreticalHistogram.Regions)) //Q
            {
                //for k (the first value of k to the last value of k) in this region
                for (int k = 0; k < r.Length; k++)
                {
                    //for all H (all theoretical alternatives) in the region
                    for (int historgramCounter = 0; historgramCounter < r.TheoreticalAlternatives.Length; historgramCounter++)
                    {
                        double compensationFactor = 1;
                        double sik = 0;
                        double multiplicity;
                        char dispensation = r.TheoreticalAlternatives[historgramCounter].GetDispensation(k);

                        //calculate Iwork(Q,k,H) and set it for the alternative
                        multiplicity = r.TheoreticalAlternatives[historgramCounter].GetIntensity(k);

                        // A subtraction array shorter than the dispensations is allowed; the
                        // remaining dispensations get 0.
                        if (dispensationIndex < sikH.Length)
                        {
                            sik = sikH[dispensationIndex];
                        }

                        double multiplicityWithSignalSubstration = multiplicity + sik;

                        // A sum of zero or less would be a divisor below, so no compression factor
                        // is set for that alternative; the subtraction is still stored.
                        if (multiplicityWithSignalSubstration > 0)
                        {
                            if (dispensation == 'A')
                                compensationFactor = compensationFactor / parameters.APeakAdjustmentFactor;

                            // Example with the default curve and no A adjustment: multiplicity 2
                            // and sik 0 give Compress(2) = 1.93, so the factor is 1.93 / 2 =
                            // 0.965.
                            compensationFactor = compensationFactor * parameters.Compress(multiplicityWithSignalSubstration) / multiplicityWithSignalSubstration;

                            r.TheoreticalAlternatives[historgramCounter].SetCompressionFactor(k, compensationFactor);
                        }
                        r.TheoreticalAlternatives[historgramCounter].SetNonSpecificSignalSubstraction(k, sik);
                    }

                    dispensationIndex++;
                }
            }

            return compensatedTheoreticalHistogram;
        }
        #endregion Static Methods
    }
}
