// Stand-in for the host's utility library (Utils2020): DICOM helpers and the file logger.
using System;
using System.IO;
using Dicom;
using NovelImageObjectNS;

namespace Utils2020
{
    /// <summary>
    /// DICOM helpers.
    /// </summary>
    public static class utils
    {
        /// <summary>
        /// The instance's Slice Thickness in mm, 1.0 when absent.
        /// </summary>
        public static double getSliceThickness(NovelInstance inst)
        {
            DicomDataset dataset = inst?.DcmFileObj?.GetDataset();
            return dataset == null ? 1.0 : dataset.Get(DicomTag.SliceThickness, 1.0);
        }

        /// <summary>
        /// The Slice Thickness of the series' first instance, 1.0 when absent.
        /// </summary>
        public static double getSliceThickness(NovelSeries series)
        {
            return getSliceThickness(series?.GetInstanceCount() > 0 ? series.GetInstanceAt(0) : null);
        }
    }

    /// <summary>
    /// Appends timestamped lines to a log file, creating its folder.
    /// </summary>
    public class LoggingHelper
    {
        private readonly string m_logFile;
        private readonly bool m_bEnabled;
        private readonly object m_lock = new object();

        public LoggingHelper(string logFile, bool bEnabled)
        {
            m_logFile = logFile;
            m_bEnabled = bEnabled;
        }

        public void info(string message)
        {
            if (!m_bEnabled)
            {
                return;
            }
            lock (m_lock)
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(m_logFile));
                Directory.CreateDirectory(folder);
                File.AppendAllText(m_logFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} INFO {message}{Environment.NewLine}");
            }
        }
    }
}
