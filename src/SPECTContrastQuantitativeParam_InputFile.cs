/*
 * Writes the native algorithm's .par settings file by copying a template line by line. Every line
 * that contains one of the known "Key:= " prefixes is rebuilt from that prefix, the matching field
 * of a SPECTContrastQuantitativeParam and a closing semicolon. Lines with no known prefix are
 * copied unchanged, so the template fixes which settings appear and in what order. SCQ_Setting
 * values index SCQ_Setting_String, so the enum and the array must keep the same order. Any failure
 * shows a message box and returns false.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    /// <summary>
    /// SPECT重建图像对比度和定量精度计算结果输入文件接口
    /// </summary>
    public class SPECTContrastQuantitativeParam_InputFile
    {
        #region SETTING_FILE["*.par"]

        /// <summary>
        /// 配置文件字段定义
        /// </summary>
        private enum SCQ_Setting
        {
            /// <summary>
            /// strInSPECTBinFilePath
            /// </summary>
            SCQ_InSPECTBinFilePath = 0,
            /// <summary>
            /// Values are explicit so that an index cannot shift without notice; a new setting
            /// needs an entry at the same position in SCQ_Setting_String and a case in
            /// SaveSCQ_InputFile.
            /// </summary>
            SCQ_TxtCoordinatesPath = 1,
            SCQ_RawFrameDataOffset = 2,
            SCQ_SPECTXDimSize = 3,
            SCQ_SPECTYDimSize = 4,
            SCQ_SPECTZSlices = 5,
            SCQ_SPECTXPixelSize = 6,
            SCQ_SPECTYPixelSize = 7,
            SCQ_SPECTZPixelSize = 8,
            SCQ_HotActiveConcentration = 9,
            SCQ_BackgroundActiveConcentration = 10,
            SCQ_IsMPHIn = 11,
            SCQ_AlgorithmSelection = 12,
            SCQ_NumBGroundROI = 13,
            /// <summary>
            /// Equals the number of prefixes in SCQ_Setting_String, 14, and has no prefix or case
            /// of its own.
            /// </summary>
            SCQ_Total_Number = 14
        }
        /// <summary>
        /// 模板头实际内容
        /// </summary>
        public static readonly string[] SCQ_Setting_String =
        {
            "InSPECTBinFilePath:= ",
            "TxtCoordinatesPath:= ",
            "RawFrameDataOffset:= ",
            "SPECTXDimSize:= ",
            "SPECTYDimSize:= ",
            "SPECTZSlices:= ",
            "SPECTXPixelSize:= ",
            "SPECTYPixelSize:= ",
            "SPECTZPixelSize:= ",
            "HotActiveConcentration:= ",
            "BackgroundActiveConcentration:= ",
            "IsMPHIn:= ",
            "AlgorithmSelection:= ",
            "NumBGroundROI:= ",
        };

        /// <summary>
        /// 保存SPECT重建图像对比度和定量精度计算结果输入文件
        /// </summary>
        /// <param name="strFilePath">输入：输入文件路径</param>
        /// <param name="param">输入：计算参数</param>
        /// <returns>保存是否成功</returns>
        public static bool SaveSCQ_InputFile(string strFilePath,
            SPECTContrastQuantitativeParam param)
        {
            // 模板文件下默认参数值
            string file_path = NovelPathHelper.AlgorithmHelper.AlgorithmNEMA_TemplatesPath +
                "\\SPECTContrastQuantitative_Template.par";

            // Checked before the output file is opened, so a missing template leaves no output
            // file behind.
            if (!System.IO.File.Exists(file_path))
            {
                System.Windows.MessageBox.Show($"SPECT重建图像对比度和定量精度模板参数文件不存在");
                return false;
            }
            try
            {
                // The template is read as UTF-8; the output uses StreamWriter's default UTF-8
                // encoding without a byte order mark, and an existing file at strFilePath is
                // overwritten.
                using (StreamReader sr = new StreamReader(file_path, Encoding.GetEncoding("UTF-8")))
                {
                    using (StreamWriter sw = new StreamWriter(strFilePath))
                    {
                        String line = "";
                        String template_line = "";
                        while (!sr.EndOfStream)
                        {
                            bool bWrite = false;

                            template_line = sr.ReadLine();
                            // Only spaces are trimmed; because matching uses Contains, indentation
                            // or tabs do not stop a match.
                            line = template_line.Trim(new char[] { ' ' });

                            // FindIndex returns the first prefix, in array order, that occurs
                            // anywhere in the line, so a template comment that contains a prefix
                            // is rewritten too. For example "  SPECTXDimSize:= 64;" matches index
                            // 3 and becomes "SPECTXDimSize:= 128;" when nSPECTXDimSize is 128.
                            int nFind = Array.FindIndex(SCQ_Setting_String, 0, (str) => line.Contains(str));
                            if (nFind != -1)
                            {
                                bWrite = true;

                                // The prefix from the array is written, not the template text, so
                                // a matched line loses its indentation and its old value.
                                sw.Write(SCQ_Setting_String[nFind]);
                                switch ((SCQ_Setting)nFind)
                                {
                                    case SCQ_Setting.SCQ_InSPECTBinFilePath:
                                        sw.Write(param.strInSPECTBinFilePath);
                                        break;
                                    case SCQ_Setting.SCQ_TxtCoordinatesPath:
                                        sw.Write(param.strTxtCoordinatesPath);
                                        break;
                                    case SCQ_Setting.SCQ_RawFrameDataOffset:
                                        sw.Write(param.nRawFrameDataOffset);
                                        break;
                                    case SCQ_Setting.SCQ_SPECTXDimSize:
                                        sw.Write(param.nSPECTXDimSize);
                                        break;
                                    case SCQ_Setting.SCQ_SPECTYDimSize:
                                        sw.Write(param.nSPECTYDimSize);
                                        break;
                                    case SCQ_Setting.SCQ_SPECTZSlices:
                                        sw.Write(param.nSPECTZSlices);
                                        break;
                                    case SCQ_Setting.SCQ_SPECTXPixelSize:
                                        // Floats are written with nine fixed decimals and a point
                                        // in every locale, so 4.8 is written as 4.800000000.
                                        sw.Write(String.Format(CultureInfo.InvariantCulture, "{0:F9}", param.fSPECTXPixelSize));
                                        break;
                                    case SCQ_Setting.SCQ_SPECTYPixelSize:
                                        sw.Write(String.Format(CultureInfo.InvariantCulture, "{0:F9}", param.fSPECTYPixelSize));
                                        break;
                                    case SCQ_Setting.SCQ_SPECTZPixelSize:
                                        sw.Write(String.Format(CultureInfo.InvariantCulture, "{0:F9}", param.fSPECTZPixelSize));
                                        break;
                                    case SCQ_Setting.SCQ_HotActiveConcentration:
                                        sw.Write(String.Format(CultureInfo.InvariantCulture, "{0:F9}", param.fHotActiveConcentration));
                                        break;
                                    case SCQ_Setting.SCQ_BackgroundActiveConcentration:
                                        sw.Write(String.Format(CultureInfo.InvariantCulture, "{0:F9}", param.fBackgroundActiveConcentration));
                                        break;
                                    case SCQ_Setting.SCQ_IsMPHIn:
                                        sw.Write(param.nIsMPHIn);
                                        break;
                                    case SCQ_Setting.SCQ_AlgorithmSelection:
                                        sw.Write(param.nAlgorithmSelection);
                                        break;
                                    case SCQ_Setting.SCQ_NumBGroundROI:
                                        sw.Write(param.nNumBGroundROI);
                                        break;
                                    // Every index FindIndex can return, 0 to 13, has its own case
                                    // above.
                                    default:
                                        break;
                                }
                                // Rewritten lines end in a bare \n, while copied lines end in
                                // WriteLine's Environment.NewLine, \r\n on Windows, so the output
                                // can mix line endings.
                                sw.Write(";\n");
                            }

                            if (!bWrite)
                            {
                                // Unmatched lines, blank ones included, keep their original text
                                // and spacing.
                                sw.WriteLine(template_line);
                            }
                        }
                        sw.Flush();
                        sw.Close();
                        sr.Close();
                    }
                }
                // True is reached only after the whole template has been copied.
                return true;
            }
            catch (Exception ex)
            {
                // Catches failures from opening, reading or writing either file; an output file
                // already opened keeps whatever was written before the error.
                System.Windows.MessageBox.Show($"SPECT重建图像对比度和定量精度" +
                    $"参数文件读写异常，{ex.Message:S}");
                return false;
            }
        }

        #endregion
    }
}
