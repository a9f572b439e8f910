using System;
using System.Runtime.InteropServices;

namespace Sellezo.PyroSmart.Analysis.MatlabWrapper
{
    /// <summary>
    /// Conversions between .NET values and MATLAB arrays (mxArray), through the MATLAB Runtime's mx API (libmx)
    /// </summary>
    public static class CMatlabWrapper
    {
        #region Native methods

        /// <summary>
        /// Complexity flag of mxCreateDoubleMatrix: real
        /// </summary>
        private const int mxREAL = 0;

        [DllImport("libmx.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr mxCreateDoubleMatrix(UIntPtr m, UIntPtr n, int complexity);

        [DllImport("libmx.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr mxCreateDoubleScalar(double value);

        [DllImport("libmx.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr mxGetPr(IntPtr mxArray);

        [DllImport("libmx.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UIntPtr mxGetNumberOfElements(IntPtr mxArray);

        [DllImport("libmx.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double mxGetScalar(IntPtr mxArray);

        [DllImport("libmx.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void mxDestroyArray(IntPtr mxArray);

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a 1 x n MATLAB double vector holding the values
        /// </summary>
        /// <param name="values">Values of the vector</param>
        /// <returns>The mxArray, to be destroyed with Destroy</returns>
        public static IntPtr DoubleArrayToMxVector(double[] values)
        {
            IntPtr mxArray = mxCreateDoubleMatrix(new UIntPtr(1), new UIntPtr((uint)values.Length), mxREAL);
            if (values.Length > 0)
                Marshal.Copy(values, 0, mxGetPr(mxArray), values.Length);
            return mxArray;
        }

        /// <summary>
        /// Creates a 1 x n MATLAB double vector holding the integer values
        /// </summary>
        /// <param name="values">Values of the vector</param>
        /// <returns>The mxArray, to be destroyed with Destroy</returns>
        public static IntPtr IntegerArrayToMxVector(int[] values)
        {
            return DoubleArrayToMxVector(Array.ConvertAll(values, value => (double)value));
        }

        /// <summary>
        /// Creates a MATLAB double scalar holding the integer value
        /// </summary>
        /// <param name="value">Value of the scalar</param>
        /// <returns>The mxArray, to be destroyed with Destroy</returns>
        public static IntPtr IntegerToMxScalar(int value)
        {
            return mxCreateDoubleScalar(value);
        }

        /// <summary>
        /// Creates a MATLAB double scalar
        /// </summary>
        /// <param name="value">Value of the scalar</param>
        /// <returns>The mxArray, to be destroyed with Destroy</returns>
        public static IntPtr DoubleToMxScalar(double value)
        {
            return mxCreateDoubleScalar(value);
        }

        /// <summary>
        /// Reads the value of a MATLAB scalar
        /// </summary>
        /// <param name="mxArray">The mxArray</param>
        /// <returns>Its (first) value</returns>
        public static double MxScalarToDouble(IntPtr mxArray)
        {
            return mxGetScalar(mxArray);
        }

        /// <summary>
        /// Reads the values of a MATLAB double vector
        /// </summary>
        /// <param name="mxArray">The mxArray</param>
        /// <returns>Its values</returns>
        public static double[] MxVectorToDoubleArray(IntPtr mxArray)
        {
            double[] values = new double[(int)mxGetNumberOfElements(mxArray).ToUInt32()];
            if (values.Length > 0)
                Marshal.Copy(mxGetPr(mxArray), values, 0, values.Length);
            return values;
        }

        /// <summary>
        /// Destroys a MATLAB array; does nothing for IntPtr.Zero (an array that was never made)
        /// </summary>
        /// <param name="mxArray">The mxArray</param>
        public static void Destroy(IntPtr mxArray)
        {
            if (mxArray != IntPtr.Zero)
                mxDestroyArray(mxArray);
        }

        #endregion
    }
}
