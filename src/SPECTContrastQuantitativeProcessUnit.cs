/*
 * Runs the contrast or quantitative-accuracy calculation of a reconstructed SPECT image through a
 * native algorithm loaded at construction and released by UnLoad. A caller sets the SPECT, CT and
 * projection instances and the ROI file paths, then calls Calculate: PrepareParam fills m_scqParam
 * with time-stamped file names and geometry, GetImgData turns pixels into activity concentration
 * using those voxel sizes, the raw floats and a .par file are written, and the algorithm's float
 * output is parsed into ScqResults. Whether the SPECT image counts as MPH decides the background
 * ROI count, the sensitivity correction and the result layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using AlgorithCSWrapper;
using Dicom;
using DicomFileAPI.NM;
using NovelGeneralActivity;
using NovelImageObjectNS;
using NovelMedicalPlatformConfigNS;
using NovelPathHelper;
using NovelProtocolInterface;
using Utils2020;

namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    public class SPECTContrastQuantitativeProcessUnit
    {
        #region props
        /// <summary>
        ///  Activity
        /// </summary>
        public INovelActivity Activity { get; set; }

        /// <summary>
        /// Coordinate file written into the .par when Calculate runs with bContrast true, for
        /// example a path returned by generateROIFile; a null value leaves that setting empty.
        /// </summary>
        public string ContrastROIFile { get; set; } = null;

        /// <summary>
        /// Coordinate file used the same way when bContrast is false.
        /// </summary>
        public string QuantitativeROIFile { get; set; } = null;

        /// <summary>
        /// Hot活性浓度系数，默认值4.8f
        /// </summary>
        public float HotActiveConcentration { get; set; } = 4.8f;

        /// <summary>
        /// 背景活性浓度系数，默认值0.33f
        /// </summary>
        public float BackgroundActiveConcentration { get; set; } = 0.33f;

        /// <summary>
        /// One result object serves every call; a parse fills only the fields of its own branch, so
        /// values from an earlier calculation of another kind stay in place.
        /// </summary>
        public SPECTContrastQuantitativeResults ScqResults { get { return m_scqResult; } }
        #endregion

        #region Members

        NovelImageObjectNS.NovelInstance m_instSpect = null;
        NovelImageObjectNS.NovelInstance m_instCT = null;
        /// <summary>
        /// Source of the frame duration used to scale pixels; while it is null GetImgData fails and
        /// Calculate returns false.
        /// </summary>
        NovelImageObjectNS.NovelInstance m_instProj = null;

        /// <summary>
        /// Shared by all instances; the date in the file name is fixed when the type is first used.
        /// </summary>
        public static LoggingHelper m_logger =
    new LoggingHelper($"./logs/ContrastQuantitative/Client_{DateTime.Now:yyyyMMdd}.log", true);

        /// <summary>
        /// Filled by PrepareParam and read back by GetImgData for the voxel sizes, so it must be
        /// prepared before the image file is written.
        /// </summary>
        SPECTContrastQuantitativeParam m_scqParam = new SPECTContrastQuantitativeParam();
        SPECTContrastQuantitativeResults m_scqResult = new SPECTContrastQuantitativeResults();
        /// <summary>
        /// Native algorithm handle created in the constructor, passed to every Calculate and
        /// GetOutput call, and released by UnLoad.
        /// </summary>
        IntPtr m_Algorithm = IntPtr.Zero;

        #endregion

        #region Methods

        /// <summary>
        /// 构造函数
        /// </summary>
        public SPECTContrastQuantitativeProcessUnit()
        {
            Debug.WriteLine("SPECTContrastQuantitativeProcessUnit Begin");
            string strDllName = "SPECTContrastQuantitative";
            // Each new instance asks the wrapper for its own algorithm handle.
            m_Algorithm = AlgorithWrapper.InitAlgorith(strDllName, "",
                "QualityControlIndex");
            Debug.WriteLine("SPECTContrastQuantitativeProcessUnit end");
        }

        public void UnLoad()
        {
            Debug.WriteLine("~SPECTContrastQuantitativeProcessUnit Begin");
            // The handle is released before the library is unloaded.
            AlgorithWrapper.UnloadAlgorith(m_Algorithm);
            AlgorithWrapper.UnloadDll();
            Debug.WriteLine("~SPECTContrastQuantitativeProcessUnit end");
        }
        public void SetInputSpectData(NovelInstance instSpect)
        {
            m_instSpect = instSpect;
        }
        public void SetInputCTData(NovelInstance instCT)
        {
            m_instCT = instCT;
        }
        public void SetInputProjData(NovelInstance instProj)
        {
            m_instProj = instProj;
        }

        /// <summary>
        /// 计算SPECT图像对比度和定量精度
        /// </summary>
        /// <param name="bContrast">输入：计算对比度/定量精度</param>
        /// <returns>计算是否成功</returns>
        public bool Calculate(bool bContrast)
        {
            // Both SPECT and CT must be set, though the CT instance itself is not read by the
            // steps below; no file is written when either is missing.
            if (null == m_instSpect)
            {
                return false;
            }
            if (null == m_instCT)
            {
                return false;
            }
            #region 准备参数
            String strParFilePath = "";

            // Its false result is ignored because it returns false only on the two null checks
            // already made above.
            PrepareParam(ref m_scqParam, ref strParFilePath, bContrast);

            // If the image cannot be written, the calculation stops before the algorithm runs.
            if (!SaveInputSpectFile(m_scqParam.strInSPECTBinFilePath,
                m_instSpect))
            {
                return false;
            }

            // Written after the image file, whose path it records; if this fails the .dat file
            // remains on disk.
            if (!SPECTContrastQuantitativeParam_InputFile.
                SaveSCQ_InputFile(strParFilePath, m_scqParam))
            {
                return false;
            }
            #endregion
            #region 对比度
            // 如果对比度
            if (bContrast)
            {
                // Both paths make the same native call; the only difference passed to it is the
                // AlgorithmSelection value and the coordinate file in the .par.
                if (!CalculateContrast(strParFilePath))
                {
                    return false;
                }
                return true;
            }
            #endregion
            #region 定量精度
            else
            {

                if (!CalculateQuantitative(strParFilePath))
                {
                    return false;
                }
                return true;
            }
            #endregion
        }

        /// <summary>
        /// Fills param for one calculation and returns the .par path through strParFilePath. With a
        /// stamp S from the clock to the millisecond, the image file becomes &lt;current
        /// directory&gt;\SystemAlgorithDll\SSpectInput.dat and the settings file ...\S.par, so two
        /// calls in the same millisecond reuse the same names. Calculate passes m_scqParam here,
        /// which GetImgData later reads.
        /// </summary>
        public bool PrepareParam(ref SPECTContrastQuantitativeParam param,
            ref string strParFilePath, bool bCalcContrast = true)
        {
            if (null == m_instSpect)
            {
                return false;
            }
            if (null == m_instCT)
            {
                return false;
            }
            #region 准备参数
            string strAlgorithmPath =
            Directory.GetCurrentDirectory()
            + "\\SystemAlgorithDll\\";
            // Holds the path without extension until the end of the method, so the .dat name is
            // derived first and .par is appended last.
            strParFilePath = strAlgorithmPath
            + DateTime.Now.ToString("yyyyMMddHHmmssfff");

            string strInSPECTBinFilePath = strParFilePath + "SpectInput.dat";
            string strTxtCoordinatesPath = bCalcContrast ?
                ContrastROIFile : QuantitativeROIFile;

            param.strInSPECTBinFilePath = strInSPECTBinFilePath;
            param.strTxtCoordinatesPath = strTxtCoordinatesPath;
            param.nRawFrameDataOffset = 0;
            param.nSPECTXDimSize = m_instSpect.Width;
            param.nSPECTYDimSize = m_instSpect.Height;
            // GetFrameCount counts every frame across all detectors. GetImgData writes only frames
            // per detector, so the slice count is divided by the detector count in the same way.
            param.nSPECTZSlices = Convert.ToInt32(m_instSpect.GetFrameCount() / m_instSpect.nMDetectorModule.listDetectorInfoSQ.Count);

            // DICOM PixelSpacing lists row spacing then column spacing, so X takes element 1 and Y
            // element 0.
            param.fSPECTXPixelSize = Convert.ToSingle(m_instSpect.PixelSpacing[1]);
            param.fSPECTYPixelSize = Convert.ToSingle(m_instSpect.PixelSpacing[0]);
            DicomDataset dataset = m_instSpect.DcmFileObj.GetDataset();
            // Falls back to 1.0 mm when SliceThickness is absent, which sets the Z voxel size used
            // in the scaling of the activity values. DICOM text always uses a decimal point.
            string strSliceThickness = dataset.Get(DicomTag.SliceThickness, "1.0");
            param.fSPECTZPixelSize = Convert.ToSingle(strSliceThickness, CultureInfo.InvariantCulture);

            param.fHotActiveConcentration = HotActiveConcentration;
            param.fBackgroundActiveConcentration = BackgroundActiveConcentration;

            // 多光子图像与普通图像使用不同的背景ROI数量
            if (IsMPHIn())
            {
                // MPH images are flagged 1 with 6 background ROIs; other images are flagged 0 with
                // 12, the field's default.
                param.nIsMPHIn = 1;
                param.nNumBGroundROI = 6;
            }
            else
            {
                param.nIsMPHIn = 0;
                param.nNumBGroundROI = 12;
            }
            // 0 selects contrast and 1 quantitative accuracy, as AlgorithmSelection is written
            // into the .par.
            param.nAlgorithmSelection = bCalcContrast ? 0 : 1;

            strParFilePath = strParFilePath + ".par";
            #endregion

            return true;
        }

        /// <summary>
        /// 保存SPECT重建图像输入文件
        /// </summary>
        /// <param name="strFilePath">输入：输出文件路径</param>
        /// <param name="inst">输入：SPECT重建图像</param>
        /// <returns>保存是否成功</returns>
        private bool SaveInputSpectFile(string strFilePath,
            NovelImageObjectNS.NovelInstance inst)
        {
            if (0 == strFilePath.Length)
            {
                return false;
            }
            if (null == inst)
            {
                return false;
            }
            // 输入文件路径
            if (!File.Exists(strFilePath))
            {
                // Reached only when no file exists at the path; an existing file is kept as it is
                // and still counts as success.
                using (BinaryWriter bw = new BinaryWriter(File.Open(strFilePath,
                   FileMode.Create)))
                {
                    byte[] byteImgData = null;

                    // On failure File.Open has already created the file, so an empty file is left
                    // at the path.
                    if (!GetImgData(ref byteImgData, inst))
                    {
                        return false;
                    }
                    bw.Write(byteImgData);
                }
            }
            return true;
        }
        /// <summary>
        /// 获取图像数据跳过spect图像头信息，正向顺序存储，不同帧的同一个像素点存储在相邻位置
        /// </summary>
        /// <param name="byteImgData">输出，图像数据</param>
        /// <param name="inst">输入，图像实例</param>
        /// <returns>获取是否成功</returns>
        private bool GetImgData(ref byte[] byteImgData, NovelInstance inst)
        {
            if (null == inst)
            {
                return false;
            }
            // Slope
            float fSlope = 1.0f;
            {
                IDicomFileNMReconTomo dicomFobj = inst.DcmFileObj as IDicomFileNMReconTomo;
                if (dicomFobj == null)
                {
                    return false;
                }
                // A slope below 1e-6, including zero or a negative value, is replaced by 1 so
                // pixel values are never zeroed or flipped in sign.
                fSlope = Convert.ToSingle(dicomFobj.GetNMReconstructionModuleInfo().RescaleSlope);
                if(fSlope < 1e-6)
                {
                    fSlope = 1.0f;
                }
                m_logger.info("Slope:" + Convert.ToString(fSlope));
            }

            // ActualFrameDuration(ms)
            string strActualFrameDuration = m_instProj?.nMImageModule?.ActualFrameDuration?.Trim(new char[] { ' ', '\0' });
            // Falls back to the first rotation item's duration when the image module gives none;
            // spaces and NUL padding are trimmed from either value.
            if ((null == strActualFrameDuration) && (m_instProj?.nMTomoAcquisitionModule?.listRotationInfoItemSQ?.Count > 0))
            {
                strActualFrameDuration = m_instProj.nMTomoAcquisitionModule?.listRotationInfoItemSQ[0].ActualFrameDuration?.Trim(new char[] { ' ', '\0' });
            }
            if (null == strActualFrameDuration)
            {
                return false;
            }
            // Milliseconds become seconds, for example 120000 becomes 120; the text is parsed with
            // the current culture.
            float fDuration = Convert.ToSingle(strActualFrameDuration) / 1000.0f;
            m_logger.info("Duration:" + Convert.ToString(fDuration));

            float fSystemSensitivity = 1.0f;
            // 多光子校正系数
            if (IsMPHIn())
            {
                NovelMPHStandardizationHelper mphHelper = new NovelMPHStandardizationHelper();
                // As with the slope, a factor below 1e-6 is replaced by 1.
                fSystemSensitivity = Convert.ToSingle(mphHelper.GetMPHScatteringQuantificationFactor());
                if (fSystemSensitivity < 1e-6)
                {
                    fSystemSensitivity = 1.0f;
                }
            }
            m_logger.info("SystemSensitivity:" + Convert.ToString(fSystemSensitivity));

            List<DicomFileAPI.NMDetectorItem> listDetector = inst.nMDetectorModule.listDetectorInfoSQ;

            ushort uWidth = inst.Width;
            ushort uHeight = inst.Height;
            // Frames per detector, by integer division: 256 frames over 2 detectors give 128
            // slices, matching nSPECTZSlices from PrepareParam.
            long lCountFrames = inst.GetFrameCount() / listDetector.Count;
            List<NovelFrame> listImgFrame = inst.GetFrame_NM(-1, -1, -1, -1, -1, -1, -1, -1, -1);
            if (null == listImgFrame)
            {
                return false;
            }
            // The frame list must hold exactly one frame per slice counted above, or the method
            // fails.
            if (lCountFrames != listImgFrame.Count)
            {
                return false;
            }
            // Width times height is an int and is widened to long by the frame count;
            // Convert.ToInt32 throws OverflowException if the product exceeds int.MaxValue. A 128
            // by 128 image with 128 slices needs 2,097,152 floats.
            int nTotalLength = Convert.ToInt32(uWidth * uHeight * lCountFrames);
            float[] floatData = new float[nTotalLength];

            for (int i = 0; i < lCountFrames; i++)
            {
                ushort[] shortData = listImgFrame[i].GetPixelData<ushort>();
                if (null == shortData)
                {
                    return false;
                }
                for (int j = 0; j < uWidth * uHeight; j++)
                {
                    // Concentration is slope times count, divided by duration in seconds and voxel
                    // volume in mL, the 0.001 turning mm³ into mL. With slope 1, count 600, 120 s
                    // and 4.8 mm voxels: 4.8³ × 0.001 = 0.110592 mL, 120 × 0.110592 = 13.27104,
                    // and 600 / 13.27104 ≈ 45.21. The voxel sizes come from m_scqParam, so
                    // PrepareParam must have run first.
                    float fDataTmp = fSlope * shortData[j];
                    fDataTmp /= fDuration * m_scqParam.fSPECTXPixelSize * m_scqParam.fSPECTYPixelSize
                        * m_scqParam.fSPECTZPixelSize * 0.001f;

                    if (IsMPHIn())
                    {
                        // Applied only to MPH images, on top of the volume scaling.
                        fDataTmp /= fSystemSensitivity;
                    }
                    // Frame i starts at i × width × height, so frames are stored one after
                    // another.
                    floatData[i * uWidth * uHeight + j] = fDataTmp;
                }
            }
            // Four bytes per float, copied in the machine's byte order, little-endian on x86 and
            // x64.
            byteImgData = new byte[nTotalLength * 4];
            Buffer.BlockCopy(floatData, 0, byteImgData, 0, byteImgData.Length);

            return true;
        }

        /// <summary>
        /// 计算对比度
        /// </summary>
        /// <param name="strParFilePath">输入：参数文件路径</param>
        /// <returns>计算是否成功</returns>
        private bool CalculateContrast(String strParFilePath)
        {
            // A nonzero return means failure and leaves ScqResults untouched.
            int nRes = AlgorithWrapper.Calculate(m_Algorithm,
                strParFilePath, "", 0);

            if (nRes != 0)
            {
                return false;
            }

            IntPtr oResult = System.IntPtr.Zero;
            int nReturnLen = 0;
            AlgorithWrapper.GetOutput(m_Algorithm, ref oResult, ref nReturnLen);

            // nReturnLen counts bytes; dividing by 4 gives the float count, and any remainder
            // bytes are dropped.
            int nResLen = nReturnLen / 4;
            float[] fResArr = new float[nResLen];

            // Copies the values out of the native buffer into a managed array before they are
            // parsed.
            Marshal.Copy(oResult, fResArr, 0, nResLen);

            // The SPECT instance decides the layout, as it did when the image file was written.
            if (IsMPHIn())
            {
                ParseMPHContrastResults(fResArr, nResLen);
            }
            else
            {
                ParsePHContrastResults(fResArr, nResLen);

            }
            return true;
        }

        /// <summary>
        /// 计算定量精度
        /// </summary>
        /// <param name="strParFilePath">输入：参数文件路径</param>
        /// <returns>计算是否成功</returns>
        private bool CalculateQuantitative(String strParFilePath)
        {
            int nRes = AlgorithWrapper.Calculate(m_Algorithm,
                strParFilePath, "", 0);

            if (nRes != 0)
            {
                return false;
            }

            IntPtr oResult = System.IntPtr.Zero;
            int nReturnLen = 0;
            AlgorithWrapper.GetOutput(m_Algorithm, ref oResult, ref nReturnLen);

            int nResLen = nReturnLen / 4;
            float[] fResArr = new float[nResLen];

            Marshal.Copy(oResult, fResArr, 0, nResLen);

            if (IsMPHIn())
            {
                ParseMPHQuantitativeResults(fResArr, nResLen);
            }
            else
            {
                ParsePHQuantitativeResults(fResArr, nResLen);
            }

            return true;
        }

        /// <summary>
        /// False when no SPECT instance is set; otherwise MPHDicomDefine.IsMPH decides.
        /// PrepareParam, GetImgData and the result parsers each ask again, always about the same
        /// instance.
        /// </summary>
        public bool IsMPHIn()
        {
            if (null == m_instSpect)
            {
                return false;
            }
            return MPHDicomDefine.IsMPH(m_instSpect);
        }

        /// <summary>
        /// Writes one line per ROI from its first four values with four decimals and a decimal
        /// point in every locale, for example "12.5000, 30.0000, 8.0000, 6.5000". Each ROI needs
        /// at least four elements. Returns null on an IO error.
        /// </summary>
        public string generateROIFile(List<float[]> ROIs, bool bCalcContrast = true)
        {
            // Names the file after the clock to the millisecond in <current
            // directory>\SystemAlgorithDll, with .roi for contrast and .voi for quantitative
            // accuracy; ContrastROIFile or QuantitativeROIFile can take the returned path.
            string strROIFile = System.IO.Directory.GetCurrentDirectory()
            + "\\SystemAlgorithDll\\" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
            strROIFile += bCalcContrast ? ".roi" : ".voi";
            try
            {
                using (StreamWriter writer = new StreamWriter(new FileStream(strROIFile, FileMode.Create)))
                {
                    foreach (var roi in ROIs)
                    {
                        writer.WriteLine(String.Format(CultureInfo.InvariantCulture, "{0:F4}, {1:F4}, {2:F4}, {3:F4}",
                            roi[0], roi[1], roi[2], roi[3]));
                    }
                }
            }
            catch
            {
                // Any exception lands here, including a null list or an ROI shorter than four
                // values, and a file already created stays on disk.
                return null;
            }
            return strROIFile;
        }

        /// <summary>
        /// 解析普通对比度结果
        /// </summary>
        /// <param name="fResults">结果数组</param>
        /// <param name="nLen">数组长度</param>
        private void ParsePHContrastResults(float[] fResults, int nLen)
        {
            if (null == fResults)
            {
                return;
            }
            // From CalculateContrast the array is always built with nLen elements, so this check
            // passes.
            if (fResults.Length != nLen)
            {
                return;
            }
            // Expected order: background changes for 13, 17, 22, 28 and 37 mm, hot contrasts for
            // 13 to 28 mm, cold contrasts for 28 and 37 mm, then a count n and n values, 12 + n
            // floats in all. A shorter array throws IndexOutOfRangeException, which is not caught
            // here or in Calculate.
            int nIndex = 0;
            m_scqResult.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange13 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange17 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange22 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange28 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fRelativeBackgroundChange37 =
                fResults[nIndex++];

            m_scqResult.contrastQuantitativeResults.contrastResults.fHotSphereContrast13 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fHotSphereContrast17 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fHotSphereContrast22 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fHotSphereContrast28 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fColdSphereContrast28 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.contrastResults.fColdSphereContrast37 =
                fResults[nIndex++];

            m_scqResult.contrastQuantitativeResults.contrastResults.fLungArrayLength =
                fResults[nIndex++];
            // The float count is rounded to the nearest integer; the list is cleared first so a
            // repeated call replaces rather than appends.
            int nLungArrayLength = Convert.ToInt32(m_scqResult.contrastQuantitativeResults.contrastResults.fLungArrayLength);
            m_scqResult.contrastQuantitativeResults.contrastResults.listRelativeError.Clear();
            for (int i = 0; i < nLungArrayLength; i++)
            {
                m_scqResult.contrastQuantitativeResults.contrastResults.listRelativeError.Add(fResults[nIndex++]);
            }
        }

        /// <summary>
        /// 解析MPH对比度结果
        /// </summary>
        /// <param name="fResults">结果数组</param>
        /// <param name="nLen">数组长度</param>
        private void ParseMPHContrastResults(float[] fResults, int nLen)
        {
            if (null == fResults)
            {
                return;
            }
            if (fResults.Length != nLen)
            {
                return;
            }
            // Expected order: background changes for 10, 15 and 24 mm, hot contrasts for the same
            // sizes, then the 24 mm cold contrast, 7 floats.
            int nIndex = 0;
            m_scqResult.contrastQuantitativeResults_MPH.contrastResults_MPH.fRelativeBackgroundChange10 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.contrastResults_MPH.fRelativeBackgroundChange15 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.contrastResults_MPH.fRelativeBackgroundChange24 =
                fResults[nIndex++];

            m_scqResult.contrastQuantitativeResults_MPH.contrastResults_MPH.fHotSphereContrast10 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.contrastResults_MPH.fHotSphereContrast15 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.contrastResults_MPH.fHotSphereContrast24 =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.contrastResults_MPH.fColdSphereContrast24 =
                fResults[nIndex++];
        }

        /// <summary>
        /// 解析普通定量精度结果
        /// </summary>
        /// <param name="fResults">结果数组</param>
        /// <param name="nLen">数组长度</param>
        private void ParsePHQuantitativeResults(float[] fResults, int nLen)
        {
            if (null == fResults)
            {
                return;
            }
            if (fResults.Length != nLen)
            {
                return;
            }
            // Expected order: background deviation, deviations for 13 to 28 mm, background mean,
            // then means for 13 to 28 mm, 10 floats.
            int nIndex = 0;
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fGroundPercentDeviation =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fPercentDeviation13mm =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fPercentDeviation17mm =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fPercentDeviation22mm =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fPercentDeviation28mm =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fMeanGroundConcentra =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fMean13mmConcentra =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fMean17mmConcentra =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fMean22mmConcentra =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults.quantitativeResults.fMean28mmConcentra =
                fResults[nIndex++];
        }

        /// <summary>
        /// 解析MPH定量精度结果
        /// </summary>
        /// <param name="fResults">结果数组</param>
        /// <param name="nLen">数组长度</param>
        private void ParseMPHQuantitativeResults(float[] fResults, int nLen)
        {
            if (null == fResults)
            {
                return;
            }
            if (fResults.Length != nLen)
            {
                return;
            }
            // Expected order: background deviation, deviations for 10, 15 and 24 mm, background
            // mean, then the three means, 8 floats.
            int nIndex = 0;
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fGroundPercentDeviation =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fPercentDeviation10mm =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fPercentDeviation15mm =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fPercentDeviation24mm =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMeanGroundConcentra =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMean10mmConcentra =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMean15mmConcentra =
                fResults[nIndex++];
            m_scqResult.contrastQuantitativeResults_MPH.quantitativeResults_MPH.fMean24mmConcentra =
                fResults[nIndex++];
        }

        #endregion
    }
    /// <summary>
    /// Holds a fused image's pixel size and origin and a source image's origin and pixel sizes,
    /// with origins defaulting to 0 and pixel sizes to 1.
    /// </summary>
    public class FusionROIIndexInfo
    {
        public float fFusionPixel = 1.0f;
        public float fFusionOriginX = 0;
        public float fFusionOriginY = 0;
        public float fOriginX = 0;
        public float fOriginY = 0;
        public float fPixelX = 1;
        public float fPixelY = 1;
    }
}
