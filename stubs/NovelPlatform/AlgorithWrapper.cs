// Stand-in for the host's native algorithm wrapper (AlgorithCSWrapper), which loads an algorithm
// DLL and calls it through a handle. Here the one algorithm that the plug-in loads,
// SPECTContrastQuantitative, is the managed SPECTContrastQuantitativeAlgorithm beside this file.
using System;
using System.Runtime.InteropServices;

namespace AlgorithCSWrapper
{
    public static class AlgorithWrapper
    {
        private const string SCQ_DllName = "SPECTContrastQuantitative";

        /// <summary>
        /// A handle of the named algorithm DLL, or IntPtr.Zero for a DLL that is not here.
        /// </summary>
        public static IntPtr InitAlgorith(string dllName, string strConfig, string algorithmName)
        {
            if (dllName != SCQ_DllName)
            {
                return IntPtr.Zero;
            }
            return GCHandle.ToIntPtr(GCHandle.Alloc(new SPECTContrastQuantitativeAlgorithm()));
        }

        /// <summary>
        /// Runs the algorithm on its parameter file; 0 is success.
        /// </summary>
        public static int Calculate(IntPtr hAlgorithm, string parFile, string strOutput, int nFlag)
        {
            SPECTContrastQuantitativeAlgorithm algorithm = FromHandle(hAlgorithm);
            if (algorithm == null)
            {
                return -1;
            }
            return algorithm.Calculate(parFile);
        }

        /// <summary>
        /// The last result as unmanaged memory, valid until the next call or UnloadAlgorith.
        /// </summary>
        public static void GetOutput(IntPtr hAlgorithm, ref IntPtr data, ref int byteLength)
        {
            data = IntPtr.Zero;
            byteLength = 0;
            FromHandle(hAlgorithm)?.GetOutput(ref data, ref byteLength);
        }

        /// <summary>
        /// Frees the handle and the memory of its last result.
        /// </summary>
        public static bool UnloadAlgorith(IntPtr hAlgorithm)
        {
            SPECTContrastQuantitativeAlgorithm algorithm = FromHandle(hAlgorithm);
            if (algorithm == null)
            {
                return false;
            }
            algorithm.FreeOutput();
            GCHandle.FromIntPtr(hAlgorithm).Free();
            return true;
        }

        /// <summary>
        /// Nothing is loaded natively here, so there is nothing to unload.
        /// </summary>
        public static void UnloadDll()
        {
        }

        private static SPECTContrastQuantitativeAlgorithm FromHandle(IntPtr hAlgorithm)
        {
            if (hAlgorithm == IntPtr.Zero)
            {
                return null;
            }
            return GCHandle.FromIntPtr(hAlgorithm).Target as SPECTContrastQuantitativeAlgorithm;
        }
    }
}
