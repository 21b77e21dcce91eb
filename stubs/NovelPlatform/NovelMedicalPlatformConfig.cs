// Stand-in for the platform's configuration (NovelMedicalPlatformConfigNS): the multi-pinhole
// rule and the multi-pinhole sensitivity factor that the platform is configured with.
using Dicom;
using NovelImageObjectNS;

namespace NovelMedicalPlatformConfigNS
{
    /// <summary>
    /// DICOM rules of multi-pinhole systems.
    /// </summary>
    public static class MPHDicomDefine
    {
        /// <summary>
        /// True when the instance's Collimator Type is PINH (pinhole).
        /// </summary>
        public static bool IsMPH(NovelInstance inst)
        {
            DicomDataset dataset = inst?.DcmFileObj?.GetDataset();
            string strCollimator = dataset?.Get(DicomTag.CollimatorType, "") ?? "";
            return strCollimator.Trim() == "PINH";
        }
    }

    /// <summary>
    /// Multi-pinhole standardization settings.
    /// </summary>
    public class NovelMPHStandardizationHelper
    {
        /// <summary>
        /// The configured multi-pinhole sensitivity factor, set by the host; 1.0 when unset.
        /// </summary>
        public static double MPHScatteringQuantificationFactor { get; set; } = 1.0;

        public double GetMPHScatteringQuantificationFactor()
        {
            return MPHScatteringQuantificationFactor;
        }
    }
}
