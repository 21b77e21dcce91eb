// Stand-in for the host's image objects (NovelImageObjectNS): plain data that the host fills
// when it loads a series.
using System;
using System.Collections.Generic;
using System.Linq;
using DicomFileAPI;

namespace NovelImageObjectNS
{
    /// <summary>
    /// One frame of pixel data.
    /// </summary>
    public class NovelFrame
    {
        /// <summary>
        /// The frame's pixels, row after row.
        /// </summary>
        public Array PixelData { get; set; }

        /// <summary>
        /// The pixels as T, or null when they are stored as another type.
        /// </summary>
        public T[] GetPixelData<T>()
        {
            return PixelData as T[];
        }
    }

    /// <summary>
    /// One DICOM instance: a single image, or a multi-frame NM image.
    /// </summary>
    public class NovelInstance
    {
        public ushort Width { get; set; }
        public ushort Height { get; set; }

        /// <summary>
        /// Pixel Spacing: row spacing, then column spacing, in mm.
        /// </summary>
        public double[] PixelSpacing { get; set; } = new double[] { 1.0, 1.0 };

        public IDicomFile DcmFileObj { get; set; } = new DicomFile();

        public NMDetectorModule nMDetectorModule { get; set; } = new NMDetectorModule();
        public NMImageModule nMImageModule { get; set; } = new NMImageModule();
        public NMTomoAcquisitionModule nMTomoAcquisitionModule { get; set; } = new NMTomoAcquisitionModule();

        /// <summary>
        /// Every frame of every detector, detector after detector.
        /// </summary>
        public List<NovelFrame> Frames { get; set; } = new List<NovelFrame>();

        /// <summary>
        /// Frames of all detectors.
        /// </summary>
        public long GetFrameCount()
        {
            return Frames.Count;
        }

        /// <summary>
        /// Frames of one detector, selected by the NM frame indices. This stand-in keeps only the
        /// detector index: -1 takes the first detector, and the other indices take every value.
        /// </summary>
        public List<NovelFrame> GetFrame_NM(int nEnergyWindow, int nDetector, int nPhase, int nRotation,
            int nRRInterval, int nTimeSlot, int nSlice, int nAngularView, int nTimeSlice)
        {
            int nDetectors = Math.Max(1, nMDetectorModule.listDetectorInfoSQ.Count);
            int nPerDetector = Frames.Count / nDetectors;
            int nFirst = Math.Max(0, nDetector) * nPerDetector;
            return Frames.Skip(nFirst).Take(nPerDetector).ToList();
        }
    }

    /// <summary>
    /// A series of instances, such as the slices of a CT.
    /// </summary>
    public class NovelSeries
    {
        public List<NovelInstance> Instances { get; set; } = new List<NovelInstance>();

        public int GetInstanceCount()
        {
            return Instances.Count;
        }

        public NovelInstance GetInstanceAt(int nIndex)
        {
            return Instances[nIndex];
        }
    }
}
