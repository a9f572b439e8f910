using System;
using System.Collections.Generic;

using Sellezo.PyroSmart.Exceptions;
using Sellezo.PyroSmart.Analysis.Structures;
using Sellezo.PyroSmart.Analysis.MatlabWrapper;
using Sellezo.PyroSmart.Analysis.AnalysisSteps.Properties;

namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff
{
    /// <summary>
    /// Class for calculating scale factor and drop off
    /// </summary>
    public class ComputeScaleAndDropOffAnalysis : BaseAnalysisStep
    {       
        #region Init

        /// <summary>
        /// ctor
        /// </summary>
        public ComputeScaleAndDropOffAnalysis()
        {}

        #endregion

        #region Private methods
       
        /// <summary>
        /// Method used to create in data
        /// </summary>
        /// <param name="parameters">Analysis parameters</param>
        /// <param name="inData">ComputeScaleAndDropOff In data (in structured format)</param>
        /// <param name="theoreticalValues">Peak values for theoretical peaks used for calculating</param>
        /// <param name="measuredValues">Peak values for corresponding measured peaks used for calculating</param>
        /// <param name="measuredPeakSums">Sum of peaks for measured peaks</param>
        /// <param name="theoreticalPeakSums">Sum of peaks for theoretical peaks</param>
        /// <param name="peakSumIndexes">Indicates start position for peak sums</param>
        /// <param name="scalePeaks">Indicates wether position is marked as scale peak</param>
        private static void CreateInData(ComputeScaleAndDropOffInData inData, ComputeScaleAndDropOffParameters parameters, out double[] theoreticalValues, out double[] measuredValues, out double[] measuredPeakSums, out double[] theoreticalPeakSums, out double[] peakSumIndexes, out int[] scalePeaks)
        {
            // One 0/1 flag per measured dispensation. VerifyInData later requires this length to
            // equal the dispensation order length.
            scalePeaks = new int[inData.MeasuredIntensities.Length];

            if (scalePeaks.Length < inData.MeasuredIntensities.Length)
                throw new AnalysisException(ExceptionMessages.ScalePeakLengthNotMatching);

            // Instantiate lists only containing peaks which are allowed to be used in the computations
            List<double> measuredPeakSumList = new List<double>();
            List<double> theoreticalPeakSumList = new List<double>();
            List<double> peakSumIndexList = new List<double>();
            List<double> theoreticalValueList = new List<double>();
            List<double> measuredValueList = new List<double>();

            // Loop through all sequence regions
            foreach (SequenceRegion sr in inData.TheoreticalHistogram.Regions)
            {
                // Only constant-sum regions give peak sums.
                if (sr is ConstantSumRegion)
                {
                    // Initialize to true, will be AND-ed to the Polymorphism Analyze flag below
                    bool analyze = true;

                    // A region is used only if every polymorphism in its sequence is marked for
                    // analysis. A region without polymorphisms is always used.
                    foreach (SubSequence subSeq in sr.Sequence.SubSequences)
                    {
                        Polymorphism poly = subSeq as Polymorphism;
                        if (poly != null)
                        {
                            analyze &= poly.Analyze;
                        }
                    }

                    if (analyze == true)
                    {
                        double peakSum = sr.GetPeakSum();
                        // Regions whose theoretical peak sum exceeds MaxPeakHeight are left out; a
                        // sum equal to it is kept.
                        if (peakSum <= parameters.MaxPeakHeight)
                        {
                            // Middle of the region, counted from one. Start 4 and length 3
                            // (dispensations 4 to 6) give 4 + 1.5 + 0.5 = 6.
                            peakSumIndexList.Add(sr.GetDispensationStartPosition() + sr.Length * 0.5 + 0.5);
                            theoreticalPeakSumList.Add(peakSum);
                            // The measured sum covers the same dispensations as the theoretical
                            // one, so the two lists stay pairwise aligned.
                            measuredPeakSumList.Add(inData.MeasuredIntensities.GetRange(sr.GetDispensationStartPosition(), sr.Length).GetPeakSum());
                        }
                    }
                }
            }

            int i;
            // UsedAsScalePeaks and TheoreticalHistogram are indexed like MeasuredIntensities and
            // must be at least as long.
            for (i = 0; i < inData.MeasuredIntensities.Length; i++)
            {
                // Flags are kept for every dispensation but values only for flagged ones. So
                // theoreticalValues and measuredValues are as long as the number of scale peaks.
                scalePeaks[i] = inData.UsedAsScalePeaks[i] ? 1 : 0;
                if (inData.UsedAsScalePeaks[i])
                {
                    theoreticalValueList.Add(inData.TheoreticalHistogram[i].GetCompensatedIntensity());
                    measuredValueList.Add(inData.MeasuredIntensities[i]);
                }
            }

            // Copy dynamic list to static array
            theoreticalValues = new double[theoreticalValueList.Count];
            theoreticalValueList.CopyTo(theoreticalValues);

            measuredValues = new double[measuredValueList.Count];
            measuredValueList.CopyTo(measuredValues);

            measuredPeakSums = new double[measuredPeakSumList.Count];
            measuredPeakSumList.CopyTo(measuredPeakSums);

            theoreticalPeakSums = new double[theoreticalPeakSumList.Count];
            theoreticalPeakSumList.CopyTo(theoreticalPeakSums);

            peakSumIndexes = new double[peakSumIndexList.Count];
            peakSumIndexList.CopyTo(peakSumIndexes);


        }

        #endregion

        #region Public methods
                
        /// <summary>
        /// Used to calculate scale factor and drop offs
        /// </summary>
        /// <param name="inData">In data used for calcualting</param>
        /// <param name="parameters">Parameters used for calculatng</param>
        /// <returns>Scale and dropoff result</returns>
        public static ComputeScaleAndDropOffResult Calculate(ComputeScaleAndDropOffInData inData, ComputeScaleAndDropOffParameters parameters)
        {
            int[] scalePeaks;
            double[] theoreticalValues;
            double[] measuredValues;
            double[] measuredPeakSums;
            double[] theoreticalPeakSums;
            double[] peakSumIndexes;

            CreateInData(inData, parameters, out theoreticalValues, out measuredValues, out measuredPeakSums, out theoreticalPeakSums, out peakSumIndexes, out scalePeaks);

            // The dispensation order comes from the histogram. VerifyInData requires its length to
            // equal MeasuredIntensities.Length, the length of scalePeaks.
            return CalculateScaleAndDropOff(inData.TheoreticalHistogram, inData.TheoreticalHistogram.GetDispensationOrder(), scalePeaks, theoreticalValues, measuredValues, measuredPeakSums, theoreticalPeakSums, peakSumIndexes, inData.RealPeakLevel, parameters);
        }
        
        /// <summary>
        /// Used to calculate scale factor and drop offs
        /// </summary>
        /// <param name="theoreticalHistogram">Theoretical histogram</param>
        /// <param name="dispensationOrder">Dispension order</param>
        /// <param name="usedAsScalePeaks">Specify wether peak is used as scale peak</param>
        /// <param name="theoreticalValues">Theoretal values used as scale peaks</param>
        /// <param name="measuredValues">Measured peak values used as corresponding to theoretical peaks used as scale peaks</param>
        /// <param name="measuredPeakSums">Measured sum of peaks indexed by corresponding theoretical peak sums</param>
        /// <param name="theoreticalPeakSums">Theoretical sum of peaks indexed by corrsponding measured peak sums</param>
        /// <param name="peakSumIndexes">Indicates start position for peak sums</param>
        /// <param name="realPeakLevel">Some real peak level</param>
        /// <param name="parameters">Analysis parameters</param>
        /// <returns>Result with scale factor, droptop and other useful info</returns>
        public unsafe static ComputeScaleAndDropOffResult CalculateScaleAndDropOff(TheoreticalHistogram theoreticalHistogram, string dispensationOrder, int[] usedAsScalePeaks, double[] theoreticalValues, double[] measuredValues, double[] measuredPeakSums, double[] theoreticalPeakSums, double[] peakSumIndexes, double realPeakLevel, ComputeScaleAndDropOffParameters parameters)
        {
            // Every handle starts at zero because the finally block passes each one to Destroy,
            // including those never created when an earlier step threw.
            IntPtr status = IntPtr.Zero;
            IntPtr scaleFactor = IntPtr.Zero;
            IntPtr qualityOfRegression = IntPtr.Zero;
            IntPtr conditionNumber = IntPtr.Zero;
            IntPtr vectorDropOff = IntPtr.Zero;
            IntPtr marginalDropOffDecrease = IntPtr.Zero;
            IntPtr estimatedNormAmp = IntPtr.Zero;
            IntPtr vectorTheoreticalValues = IntPtr.Zero;
            IntPtr vectorTheoreticalPeakSums = IntPtr.Zero;
            IntPtr vectorMeasuredPeakSums = IntPtr.Zero;
            IntPtr vectorPeakSumIndexes = IntPtr.Zero;
            IntPtr vectorMeasuredValues = IntPtr.Zero;
            IntPtr vectorUsedAsScalePeaks = IntPtr.Zero;
            IntPtr nrOfTemplates = IntPtr.Zero;
            IntPtr peakSumLength = IntPtr.Zero;
            IntPtr measurementLength = IntPtr.Zero;
            IntPtr inDispOrderLength = IntPtr.Zero;
            IntPtr inRealPeakLevel = IntPtr.Zero;
            double resultMarginalDropOffDecrease;
            double resultConditionNumber;
            Histogram resultDropOff;
            double resultScaleFactor;
            double resultQualityOfRegression;
            Structures.TheoreticalHistogram theoreticalHistogramResult;

            // Scale factors are written to this clone, never to theoreticalHistogram.
            Structures.TheoreticalHistogram theoreticalHistogramInput = (Structures.TheoreticalHistogram)theoreticalHistogram.Clone();

            // Runs before the native library is initialised, so a length mismatch throws without
            // needing Terminate.
            VerifyInData(dispensationOrder, usedAsScalePeaks, theoreticalValues, measuredValues, measuredPeakSums, theoreticalPeakSums, peakSumIndexes);

            // VerifyInData made both lengths equal, so this is false only for an empty
            // dispensation order. That case falls through to the exception at the end.
            if (dispensationOrder.Length > 0 && usedAsScalePeaks.Length > 0)
            {
                // Paired with Terminate in the finally block. It is outside the try, so if it
                // throws, Terminate is not called.
                NativeMethods.MatlabComputeScaleAndDropOffInitialize();

                try
                {
                    vectorTheoreticalValues = CMatlabWrapper.DoubleArrayToMxVector(theoreticalValues);
                    vectorTheoreticalPeakSums = CMatlabWrapper.DoubleArrayToMxVector(theoreticalPeakSums);
                    vectorMeasuredPeakSums = CMatlabWrapper.DoubleArrayToMxVector(measuredPeakSums);
                    vectorPeakSumIndexes = CMatlabWrapper.DoubleArrayToMxVector(peakSumIndexes);
                    vectorMeasuredValues = CMatlabWrapper.DoubleArrayToMxVector(measuredValues);
                    vectorUsedAsScalePeaks = CMatlabWrapper.IntegerArrayToMxVector(usedAsScalePeaks);

                    // Lengths go to the native call as separate scalars: the number of peak sums,
                    // the template count and the number of scale-peak values.
                    peakSumLength = CMatlabWrapper.IntegerToMxScalar(peakSumIndexes.Length);
                    // One template per call.
                    nrOfTemplates = CMatlabWrapper.IntegerToMxScalar(1);
                    // This is the number of scale-peak values, not the number of dispensations,
                    // which inDispOrderLength gives.
                    measurementLength = CMatlabWrapper.IntegerToMxScalar(measuredValues.Length);
                    inDispOrderLength = CMatlabWrapper.IntegerToMxScalar(dispensationOrder.Length);
                    inRealPeakLevel = CMatlabWrapper.DoubleToMxScalar(realPeakLevel);

                    // Call native
                    status = NativeMethods.mlfCalcScaleAndDropOff(ref scaleFactor, ref qualityOfRegression, ref conditionNumber, ref vectorDropOff, ref marginalDropOffDecrease, ref estimatedNormAmp,
                        vectorTheoreticalValues, vectorTheoreticalPeakSums, vectorMeasuredPeakSums, vectorPeakSumIndexes, vectorMeasuredValues, vectorUsedAsScalePeaks, peakSumLength, nrOfTemplates, measurementLength, inDispOrderLength, inRealPeakLevel);

                    // Verify status
                    if (CMatlabWrapper.MxScalarToDouble(status) != 0) // Checking for the return status from the .NET Component
                    {
                        // Any nonzero native status is a failure, and no output is read after it.
                        throw new AnalysisException(ExceptionMessages.MatlabExceptionInCompScaleAndDropoff);
                    }

                    // estimatedNormAmp is filled by the native call but only destroyed, never
                    // read.
                    resultConditionNumber = CMatlabWrapper.MxScalarToDouble(conditionNumber);
                    // The drop-off vector is labelled with the dispensation order.
                    resultDropOff = new Histogram(CMatlabWrapper.MxVectorToDoubleArray(vectorDropOff), dispensationOrder);
                    resultScaleFactor = CMatlabWrapper.MxScalarToDouble(scaleFactor);
                    resultQualityOfRegression = CMatlabWrapper.MxScalarToDouble(qualityOfRegression);
                    resultMarginalDropOffDecrease = CMatlabWrapper.MxScalarToDouble(marginalDropOffDecrease);

                    // A drop-off vector of a different length does not fit the histogram.
                    // Otherwise each dispensation gets the scale factor times its drop-off: 2.0
                    // and 0.9 give 1.8.
                    if (theoreticalHistogramInput.Length == resultDropOff.Length)
                    {
                        // Fill the theoretical histogram with the result scale factors
                        for (int i = 0; i < theoreticalHistogramInput.Length; i++)
                            theoreticalHistogramInput[i].SetScaleFactor(resultScaleFactor * resultDropOff[i]);
                        theoreticalHistogramInput.TemplateScaleFactor = resultScaleFactor;
                    }
                    else
                    {
                        throw new InconsistentDataException(ExceptionMessages.InconsistantDataInCompScaleAndDropoff);
                    }

                    // The result holds a further clone, so it does not share the working copy.
                    theoreticalHistogramResult = (Structures.TheoreticalHistogram)theoreticalHistogramInput.Clone();

                    return new ComputeScaleAndDropOffResult(theoreticalHistogramResult, resultScaleFactor, resultQualityOfRegression, resultConditionNumber, resultDropOff, resultMarginalDropOffDecrease);
                }
                catch (AnalysisException ex)
                {
                    // AnalysisException passes through as it is. Any other exception, native ones
                    // included, becomes a PyroSmartException with the original as inner exception.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new PyroSmartException(ExceptionMessages.MatlabExceptionInCompScaleAndDropoff, ex);
                }
                finally
                {
                    // Every native array, inputs and outputs alike, is released whether or not the
                    // call succeeded.
                    CMatlabWrapper.Destroy(vectorTheoreticalValues);
                    CMatlabWrapper.Destroy(vectorTheoreticalPeakSums);
                    CMatlabWrapper.Destroy(vectorMeasuredPeakSums);
                    CMatlabWrapper.Destroy(vectorPeakSumIndexes);
                    CMatlabWrapper.Destroy(vectorMeasuredValues);
                    CMatlabWrapper.Destroy(vectorUsedAsScalePeaks);
                    CMatlabWrapper.Destroy(peakSumLength);
                    CMatlabWrapper.Destroy(nrOfTemplates);
                    CMatlabWrapper.Destroy(measurementLength);
                    CMatlabWrapper.Destroy(inDispOrderLength);
                    CMatlabWrapper.Destroy(inRealPeakLevel);
                    CMatlabWrapper.Destroy(scaleFactor);
                    CMatlabWrapper.Destroy(qualityOfRegression);
                    CMatlabWrapper.Destroy(conditionNumber);
                    CMatlabWrapper.Destroy(vectorDropOff);
                    CMatlabWrapper.Destroy(marginalDropOffDecrease);
                    CMatlabWrapper.Destroy(estimatedNormAmp);

                    // Terminate comes after all Destroy calls, ending the Initialize above.
                    NativeMethods.MatlabComputeScaleAndDropOffTerminate();
                }
            }

            // Reached only with an empty dispensation order, and so with no scale-peak flags.
            throw new PyroSmartException(ExceptionMessages.InconsistantDataInCompScaleAndDropoff);
        }      
        #endregion
         
        #region Private helper methods

        /// <summary>
        /// Used to verify consistent data
        /// </summary>
        /// <param name="dispensationOrder">Dispension order</param>
        /// <param name="usedAsScalePeaks">Specify wether peak is used as scale peak</param>
        /// <param name="theoreticalValues">Theoretal values used as scale peaks</param>
        /// <param name="measuredValues">Measured peak values used as corresponding to theoretical peaks used as scale peaks</param>
        /// <param name="measuredPeakSums">Measured sum of peaks indexed by corresponding theoretical peak sums</param>
        /// <param name="theoreticalPeakSums">Theoretical sum of peaks indexed by corrsponding measured peak sums</param>
        /// <param name="peakSumIndexes">Indicates start position for peak sums</param>
        private static void VerifyInData(string dispensationOrder, int[] usedAsScalePeaks, double[] theoreticalValues, double[] measuredValues, double[] measuredPeakSums, double[] theoreticalPeakSums, double[] peakSumIndexes)
        {
            // Check Input vector length
		    if(theoreticalValues.Length != measuredValues.Length)
                throw new AnalysisException(ExceptionMessages.InconsistantDataInCompScaleAndDropoff);

            // Check Input vector length
            if (theoreticalPeakSums.Length != measuredPeakSums.Length)
                throw new AnalysisException(ExceptionMessages.InconsistantDataInCompScaleAndDropoff);

            // Check Inputvector length
            if (theoreticalPeakSums.Length != peakSumIndexes.Length)
                throw new AnalysisException(ExceptionMessages.InconsistantDataInCompScaleAndDropoff);

            // Check dispOrder and usedAsScalePeaks vector length
            if (usedAsScalePeaks.Length != dispensationOrder.Length)
                throw new AnalysisException(ExceptionMessages.InconsistantDataInCompScaleAndDropoff);
        }

        #endregion
    }
}
