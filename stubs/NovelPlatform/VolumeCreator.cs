// Stand-in for the host's volume factory (NovelImageInterface.USPECT): builds the volume models
// of a CT series and of a reconstructed SPECT instance.
using System;
using Dicom;
using Novel3DModel;
using NovelImageObjectNS;

namespace NovelImageInterface.USPECT
{
    public static class VolumeCreator
    {
        /// <summary>
        /// Origin from the first instance's Image Position (Patient), spacing from its Pixel
        /// Spacing and the series' slice thickness, one slice per instance.
        /// </summary>
        public static Novel3DVolumeModel createCTVolume(NovelSeries series)
        {
            NovelInstance first = series.GetInstanceAt(0);
            double[] origin = first.DcmFileObj.GetDataset().Get(DicomTag.ImagePositionPatient, new double[3]);
            Novel3DVolumeModel volume = new Novel3DVolumeModel();
            SetGeometry(volume, origin, new double[] { first.PixelSpacing[1], first.PixelSpacing[0], Utils2020.utils.getSliceThickness(series) });
            volume.SizeX = first.Width;
            volume.SizeY = first.Height;
            volume.SizeZ = series.GetInstanceCount();
            return volume;
        }

        /// <summary>
        /// The given origin and spacing (X, Y, Z), one slice per frame.
        /// </summary>
        public static Novel3DVolumeModel createSpectVolume(NovelInstance inst, double[] origin, double[] spacing)
        {
            Novel3DVolumeModel volume = new Novel3DVolumeModel();
            SetGeometry(volume, origin, spacing);
            volume.SizeX = inst.Width;
            volume.SizeY = inst.Height;
            volume.SizeZ = Convert.ToInt32(inst.GetFrameCount());
            return volume;
        }

        private static void SetGeometry(Novel3DVolumeModel volume, double[] origin, double[] spacing)
        {
            volume.OriginX = origin[0];
            volume.OriginY = origin[1];
            volume.OriginZ = origin[2];
            volume.SpacingX = spacing[0];
            volume.SpacingY = spacing[1];
            volume.SpacingZ = spacing[2];
        }
    }
}
