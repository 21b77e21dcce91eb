// Stand-in for the native SPECTContrastQuantitative algorithm DLL: reads the .par file, the
// float32 volume and the ROI/VOI coordinate file that the plug-in writes, and computes the image
// contrast or the quantitative accuracy of a NEMA/IEC phantom image from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace AlgorithCSWrapper
{
    internal class SPECTContrastQuantitativeAlgorithm
    {
        #region Members
        private float[] m_result = null;
        private IntPtr m_output = IntPtr.Zero;

        private float[] m_volume;
        private int m_nX, m_nY, m_nZ;
        private float m_fPixelX, m_fPixelY, m_fPixelZ;
        #endregion

        #region Methods
        /// <summary>
        /// Computes and keeps the result; non-zero, keeping nothing, when an input is missing or
        /// does not fit.
        /// </summary>
        public int Calculate(string parFile)
        {
            m_result = null;
            Dictionary<string, string> par = ReadPar(parFile);
            if (par == null)
            {
                return 1;
            }

            int nOffset, nMPH, nSelection, nBackground;
            float fHot, fBackground;
            if (!TryGet(par, "SPECTXDimSize", out m_nX) || !TryGet(par, "SPECTYDimSize", out m_nY)
                || !TryGet(par, "SPECTZSlices", out m_nZ) || !TryGet(par, "RawFrameDataOffset", out nOffset)
                || !TryGet(par, "SPECTXPixelSize", out m_fPixelX) || !TryGet(par, "SPECTYPixelSize", out m_fPixelY)
                || !TryGet(par, "SPECTZPixelSize", out m_fPixelZ)
                || !TryGet(par, "HotActiveConcentration", out fHot)
                || !TryGet(par, "BackgroundActiveConcentration", out fBackground)
                || !TryGet(par, "IsMPHIn", out nMPH) || !TryGet(par, "AlgorithmSelection", out nSelection)
                || !TryGet(par, "NumBGroundROI", out nBackground))
            {
                return 1;
            }

            string strVolume;
            par.TryGetValue("InSPECTBinFilePath", out strVolume);
            if (!ReadVolume(strVolume, nOffset))
            {
                return 2;
            }

            string strCoordinates;
            par.TryGetValue("TxtCoordinatesPath", out strCoordinates);
            List<float[]> rows = ReadCoordinates(strCoordinates);
            if (rows == null)
            {
                return 3;
            }

            bool bMPH = nMPH != 0;
            int nHot = bMPH ? 3 : 4;
            if (nSelection == 0)
            {
                int nCold = bMPH ? 1 : 2;
                if (rows.Count < nBackground + nHot + nCold + (bMPH ? 0 : 1))
                {
                    return 3;
                }
                m_result = Contrast(rows, nBackground, nHot, nCold, !bMPH, fHot, fBackground);
            }
            else
            {
                if (rows.Count < 1 + nHot)
                {
                    return 3;
                }
                m_result = Quantitative(rows, nHot, fHot, fBackground);
            }
            return 0;
        }

        public void GetOutput(ref IntPtr data, ref int byteLength)
        {
            FreeOutput();
            if (m_result == null)
            {
                return;
            }
            m_output = Marshal.AllocHGlobal(m_result.Length * sizeof(float));
            Marshal.Copy(m_result, 0, m_output, m_result.Length);
            data = m_output;
            byteLength = m_result.Length * sizeof(float);
        }

        public void FreeOutput()
        {
            if (m_output != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_output);
                m_output = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Background variability N_d for each sphere size d, hot and cold sphere contrasts, then,
        /// with a lung insert, the slice count and the lung residual of every slice.
        /// </summary>
        private float[] Contrast(List<float[]> rows, int nBackground, int nHot, int nCold, bool bLung,
            float fHot, float fBackground)
        {
            List<float[]> background = rows.Take(nBackground).ToList();
            List<float[]> hot = rows.Skip(nBackground).Take(nHot).ToList();
            List<float[]> cold = rows.Skip(nBackground + nHot).Take(nCold).ToList();
            List<float> result = new List<float>();

            Dictionary<int, double> backgroundMean = new Dictionary<int, double>();
            foreach (int d in hot.Concat(cold).Select(Diameter).Distinct().OrderBy(d => d))
            {
                double[] c = background.Select(r => Mean(r[0], r[1], r[2], d * 0.5, false)).ToArray();
                double mean = c.Average();
                double sd = Math.Sqrt(c.Sum(v => (v - mean) * (v - mean)) / (c.Length - 1));
                backgroundMean[d] = mean;
                result.Add((float)(100.0 * sd / mean));
            }
            foreach (float[] r in hot)
            {
                double ratio = Mean(r[0], r[1], r[2], r[3], false) / backgroundMean[Diameter(r)];
                result.Add((float)(100.0 * (ratio - 1.0) / (fHot / fBackground - 1.0)));
            }
            foreach (float[] r in cold)
            {
                result.Add((float)(100.0 * (1.0 - Mean(r[0], r[1], r[2], r[3], false) / backgroundMean[Diameter(r)])));
            }
            if (bLung)
            {
                float[] lung = rows[nBackground + nHot + nCold];
                result.Add(m_nZ);
                for (int z = 0; z < m_nZ; z++)
                {
                    double fBackgroundSlice = background.Average(r => Mean(r[0], r[1], z, r[3], false));
                    result.Add((float)(100.0 * Mean(lung[0], lung[1], z, lung[3], false) / fBackgroundSlice));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Percent deviations of the background and hot spheres from their activity
        /// concentrations, then the sphere concentrations, background first.
        /// </summary>
        private float[] Quantitative(List<float[]> rows, int nHot, float fHot, float fBackground)
        {
            double[] c = rows.Take(1 + nHot).Select(r => Mean(r[0], r[1], r[2], r[3], true)).ToArray();
            IEnumerable<double> deviations = c.Select((v, i) =>
            {
                double a = i == 0 ? fBackground : fHot;
                return 100.0 * (v - a) / a;
            });
            return deviations.Concat(c).Select(v => (float)v).ToArray();
        }

        /// <summary>
        /// Plain mean of the circle of radius r (mm) on slice cz, or of the sphere around it.
        /// </summary>
        private double Mean(float cx, float cy, float cz, double r, bool bSphere)
        {
            int nSlice = (int)Math.Round(cz);
            int nFirst = bSphere ? 0 : Math.Max(0, nSlice);
            int nEnd = bSphere ? m_nZ : Math.Min(m_nZ, nSlice + 1);
            double sum = 0.0;
            int n = 0;
            for (int z = nFirst; z < nEnd; z++)
            {
                double dz = bSphere ? (z - cz) * m_fPixelZ : 0.0;
                for (int y = 0; y < m_nY; y++)
                {
                    double dy = (y - cy) * m_fPixelY;
                    for (int x = 0; x < m_nX; x++)
                    {
                        double dx = (x - cx) * m_fPixelX;
                        if (dx * dx + dy * dy + dz * dz <= r * r)
                        {
                            sum += m_volume[(z * m_nY + y) * m_nX + x];
                            n++;
                        }
                    }
                }
            }
            return sum / n;
        }

        private static int Diameter(float[] row)
        {
            return (int)Math.Round(2.0 * row[3]);
        }

        /// <summary>
        /// "Key:= value;" lines; null when the file is missing.
        /// </summary>
        private static Dictionary<string, string> ReadPar(string parFile)
        {
            if (!File.Exists(parFile))
            {
                return null;
            }
            Dictionary<string, string> par = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(parFile))
            {
                int nSplit = line.IndexOf(":=", StringComparison.Ordinal);
                if (nSplit > 0)
                {
                    par[line.Substring(0, nSplit).Trim()] = line.Substring(nSplit + 2).Trim().TrimEnd(';').Trim();
                }
            }
            return par;
        }

        /// <summary>
        /// Numbers are read with a decimal point, as the plug-in writes them in every locale.
        /// </summary>
        private static bool TryGet(Dictionary<string, string> par, string key, out int value)
        {
            string text;
            value = 0;
            return par.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        private static bool TryGet(Dictionary<string, string> par, string key, out float value)
        {
            string text;
            value = 0.0f;
            return par.TryGetValue(key, out text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// X·Y·Z float32 values in the machine's byte order after nOffset bytes.
        /// </summary>
        private bool ReadVolume(string strVolume, int nOffset)
        {
            if (string.IsNullOrEmpty(strVolume) || !File.Exists(strVolume) || m_nX <= 0 || m_nY <= 0 || m_nZ <= 0)
            {
                return false;
            }
            byte[] bytes = File.ReadAllBytes(strVolume);
            long lLength = (long)m_nX * m_nY * m_nZ * sizeof(float);
            if (bytes.Length - nOffset != lLength)
            {
                return false;
            }
            m_volume = new float[lLength / sizeof(float)];
            Buffer.BlockCopy(bytes, nOffset, m_volume, 0, (int)lLength);
            return true;
        }

        /// <summary>
        /// One "x, y, z, r" row a line; null when the file is missing or a row does not parse.
        /// </summary>
        private static List<float[]> ReadCoordinates(string strCoordinates)
        {
            if (string.IsNullOrEmpty(strCoordinates) || !File.Exists(strCoordinates))
            {
                return null;
            }
            List<float[]> rows = new List<float[]>();
            foreach (string line in File.ReadAllLines(strCoordinates).Where(l => l.Trim().Length > 0))
            {
                string[] parts = line.Split(new[] { ", " }, StringSplitOptions.None);
                float[] row = new float[4];
                if (parts.Length < 4 || Enumerable.Range(0, 4).Any(i =>
                    !float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out row[i])))
                {
                    return null;
                }
                rows.Add(row);
            }
            return rows;
        }
        #endregion
    }
}
