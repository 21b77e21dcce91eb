// Stand-in for the host's DICOM file objects and NM modules (DicomFileAPI, DicomFileAPI.NM):
// plain data that the host fills when it loads an image.
using System.Collections.Generic;
using Dicom;

namespace DicomFileAPI
{
    /// <summary>
    /// A loaded DICOM file.
    /// </summary>
    public interface IDicomFile
    {
        DicomDataset GetDataset();
    }

    /// <summary>
    /// A plain DICOM file object holding its dataset.
    /// </summary>
    public class DicomFile : IDicomFile
    {
        public DicomDataset Dataset { get; set; } = new DicomDataset();

        public DicomDataset GetDataset()
        {
            return Dataset;
        }
    }

    /// <summary>
    /// One item of the Detector Information Sequence.
    /// </summary>
    public class NMDetectorItem
    {
        /// <summary>
        /// Image Position (Patient) as its three DICOM text values, in mm.
        /// </summary>
        public string[] ImagePositionPatient { get; set; }
    }

    /// <summary>
    /// NM Detector module.
    /// </summary>
    public class NMDetectorModule
    {
        public List<NMDetectorItem> listDetectorInfoSQ { get; set; } = new List<NMDetectorItem>();
    }

    /// <summary>
    /// NM Image module.
    /// </summary>
    public class NMImageModule
    {
        /// <summary>
        /// Actual Frame Duration in ms, as DICOM text.
        /// </summary>
        public string ActualFrameDuration { get; set; }
    }

    /// <summary>
    /// One item of the Rotation Information Sequence.
    /// </summary>
    public class NMRotationInfoItem
    {
        /// <summary>
        /// Actual Frame Duration in ms, as DICOM text.
        /// </summary>
        public string ActualFrameDuration { get; set; }
    }

    /// <summary>
    /// NM TOMO Acquisition module.
    /// </summary>
    public class NMTomoAcquisitionModule
    {
        public List<NMRotationInfoItem> listRotationInfoItemSQ { get; set; } = new List<NMRotationInfoItem>();
    }
}

namespace DicomFileAPI.NM
{
    /// <summary>
    /// NM Reconstruction module.
    /// </summary>
    public class NMReconstructionModule
    {
        public double RescaleSlope { get; set; } = 1.0;
    }

    /// <summary>
    /// A reconstructed NM tomography file.
    /// </summary>
    public interface IDicomFileNMReconTomo : IDicomFile
    {
        NMReconstructionModule GetNMReconstructionModuleInfo();
    }

    /// <summary>
    /// The plain reconstructed NM tomography file object.
    /// </summary>
    public class DicomFileNMReconTomo : DicomFile, IDicomFileNMReconTomo
    {
        public NMReconstructionModule NMReconstructionModule { get; set; } = new NMReconstructionModule();

        public NMReconstructionModule GetNMReconstructionModuleInfo()
        {
            return NMReconstructionModule;
        }
    }
}
