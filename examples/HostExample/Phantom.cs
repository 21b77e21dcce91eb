using System;
using System.Globalization;
using Dicom;
using DicomFileAPI;
using DicomFileAPI.NM;
using NovelImageObjectNS;

namespace HostExample
{
    /// <summary>
    /// A small NEMA/IEC-like study of a standard system: a uniform background with ±5 % noise,
    /// four hot spheres, two cold spheres and a cold lung insert, where the panel lays its ROIs.
    /// The activities are the panel's defaults, 4.8 hot and 0.33 background.
    /// </summary>
    internal static class Phantom
    {
        #region Geometry
        private const int Size = 128;
        private const int Slices = 64;
        private const double Pixel = 4.4;
        private const double Origin = -Size * Pixel / 2;
        private const float Background = 0.33f;
        private const float Hot = 4.8f;
        private const double FrameDurationMs = 20000;
        private const double RescaleSlope = 0.001;

        /// <summary>
        /// Sphere centres on the panel's 256-pixel layout grid, diameters in mm, activity.
        /// </summary>
        private static readonly double[,] Spheres =
        {
            { 148.26, 121.29, 13, Hot }, { 115.7, 119.6, 17, Hot }, { 106.72, 148.59, 22, Hot },
            { 130.19, 171.62, 28, Hot }, { 152.44, 159.79, 28, 0 }, { 156.48, 139.37, 37, 0 }
        };
        private const double LungX = 128.3, LungY = 138.35, LungDiameter = 51;
        #endregion

        public static NovelInstance CreateProjection()
        {
            NovelInstance projection = new NovelInstance();
            projection.nMImageModule.ActualFrameDuration = FrameDurationMs.ToString(CultureInfo.InvariantCulture);
            return projection;
        }

        /// <summary>
        /// Counts = concentration × frame duration × voxel volume ÷ slope, as the plug-in reads
        /// them back.
        /// </summary>
        public static NovelInstance CreateReconstruction()
        {
            DicomFileNMReconTomo file = new DicomFileNMReconTomo();
            file.NMReconstructionModule.RescaleSlope = RescaleSlope;
            file.Dataset.AddOrUpdate(DicomTag.SliceThickness, Pixel.ToString(CultureInfo.InvariantCulture));
            file.Dataset.AddOrUpdate(DicomTag.CollimatorType, "PARA");
            NovelInstance recon = new NovelInstance { Width = Size, Height = Size, PixelSpacing = new[] { Pixel, Pixel }, DcmFileObj = file };
            string origin = Origin.ToString(CultureInfo.InvariantCulture);
            recon.nMDetectorModule.listDetectorInfoSQ.Add(new NMDetectorItem { ImagePositionPatient = new[] { origin, origin, "0" } });

            double countsPerConcentration = FrameDurationMs / 1000.0 * Pixel * Pixel * Pixel * 0.001 / RescaleSlope;
            Random noise = new Random(7);
            for (int z = 0; z < Slices; z++)
            {
                ushort[] pixels = new ushort[Size * Size];
                for (int y = 0; y < Size; y++)
                {
                    for (int x = 0; x < Size; x++)
                    {
                        double value = Concentration(x, y, z) * (0.95 + 0.1 * noise.NextDouble());
                        pixels[y * Size + x] = (ushort)Math.Round(value * countsPerConcentration);
                    }
                }
                recon.Frames.Add(new NovelFrame { PixelData = pixels });
            }
            return recon;
        }

        /// <summary>
        /// A CT of the same field of view: 256 × 256 pixels of 2.2 mm, one instance a slice. Only its
        /// geometry is used.
        /// </summary>
        public static NovelSeries CreateCT()
        {
            NovelSeries ct = new NovelSeries();
            for (int z = 0; z < Slices; z++)
            {
                DicomFile file = new DicomFile();
                file.Dataset.AddOrUpdate(DicomTag.SliceThickness, Pixel);
                file.Dataset.AddOrUpdate(DicomTag.ImagePositionPatient, new[] { Origin, Origin, z * Pixel });
                ct.Instances.Add(new NovelInstance { Width = 256, Height = 256, PixelSpacing = new[] { Pixel / 2, Pixel / 2 }, DcmFileObj = file });
            }
            return ct;
        }

        /// <summary>
        /// Activity of voxel (x, y, z); the spheres are centred on the middle slice.
        /// </summary>
        private static float Concentration(int x, int y, int z)
        {
            double scale = Size / 256.0;
            if (Distance2(x - LungX * scale, y - LungY * scale, 0) <= Math.Pow(LungDiameter / 2, 2))
            {
                return 0.0f;
            }
            for (int i = 0; i < Spheres.GetLength(0); i++)
            {
                if (Distance2(x - Spheres[i, 0] * scale, y - Spheres[i, 1] * scale, z - Slices / 2) <= Math.Pow(Spheres[i, 2] / 2, 2))
                {
                    return (float)Spheres[i, 3];
                }
            }
            return Background;
        }

        private static double Distance2(double dx, double dy, double dz)
        {
            return (dx * dx + dy * dy + dz * dz) * Pixel * Pixel;
        }
    }
}
