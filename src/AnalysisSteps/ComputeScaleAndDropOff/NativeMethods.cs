namespace Sellezo.PyroSmart.Analysis.AnalysisSteps.ComputeScaleAndDropOff
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Handling PInvoke for the ComputeScaleAndDropOff Matlab Dll
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Initializes the Matlab DLL-object
        /// </summary>
        [DllImport("MatlabComputeScaleAndDropOff.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void MatlabComputeScaleAndDropOffInitialize();

        /// <summary>
        /// Terminates the Matlab DLL-object for correct cleanup of
        /// memory and resources
        /// </summary>
        [DllImport("MatlabComputeScaleAndDropOff.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void MatlabComputeScaleAndDropOffTerminate();

        /// <summary>
        /// Six outputs precede eleven inputs, and this order must match the exported function
        /// exactly, since positional Cdecl arguments are not checked at runtime. Outputs are by
        /// reference so the native side can set each pointer. Call Initialize first and Terminate
        /// after the last call.
        /// </summary>
        [DllImport("MatlabComputeScaleAndDropOff.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr mlfCalcScaleAndDropOff(ref IntPtr outTemplateScaleFactor, ref IntPtr outQualityOfRegression, ref IntPtr outConditionNumber, ref IntPtr outDropOff, ref IntPtr outMarginalDropOffDecrease, ref IntPtr outEstimatedNormAmp, IntPtr inTemplatePeakHeights, IntPtr inTheoreticalPeakSums, IntPtr inHistogramPeakSums, IntPtr inPeakSumIndices, IntPtr inScalePeaks, IntPtr inUsedAsScalePeaks, IntPtr inNrOfPeakSums, IntPtr inNrOfTemplates, IntPtr inNrOfScalePeaks, IntPtr inNrOfDisps, IntPtr inRealPeakLevel);

    }
}
