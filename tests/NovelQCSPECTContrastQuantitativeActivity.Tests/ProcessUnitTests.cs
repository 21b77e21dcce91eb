/*
 * Tests SPECTContrastQuantitativeProcessUnit on small synthetic inputs. Each unit first gets a
 * SPECT reconstruction, a CT instance and its two ROI file paths; only then are PrepareParam,
 * Calculate and IsMPHIn called. The tests check how the parameter set is derived from the DICOM
 * data and the frame count, how the bool argument chooses between contrast and quantitative
 * accuracy, that missing inputs stop the run, and the text format of the ROI files.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Dicom;
using DicomFileAPI;
using DicomFileAPI.NM;
using NovelImageObjectNS;
using NovelQCSPECTContrastQuantitativeActivityNS;
using Xunit;

namespace NovelQCSPECTContrastQuantitativeActivity.Tests
{
    public class ProcessUnitTests
    {
        /// <summary>
        /// A reconstruction of width × height × frames (of all detectors) with row spacing 4 and
        /// column spacing 2 mm.
        /// </summary>
        private static NovelInstance Recon(ushort width, ushort height, int frames, string collimator, string sliceThickness, int detectors = 1)
        {
            DicomFileNMReconTomo file = new DicomFileNMReconTomo();
            file.Dataset.AddOrUpdate(DicomTag.CollimatorType, collimator);
            // When sliceThickness is null the tag is left out, so the Z pixel size falls back to
            // 1.0, as the multi-pinhole test expects.
            if (sliceThickness != null)
            {
                file.Dataset.AddOrUpdate(DicomTag.SliceThickness, sliceThickness);
            }
            NovelInstance inst = new NovelInstance { Width = width, Height = height, PixelSpacing = new[] { 4.0, 2.0 }, DcmFileObj = file };
            for (int i = 0; i < frames; i++)
            {
                inst.Frames.Add(new NovelFrame());
            }
            // The frames are split evenly among the detectors. With 6 frames and 2 detectors, each
            // detector has 3, and 3 is the slice count that PrepareParam must report.
            for (int i = 0; i < detectors; i++)
            {
                inst.nMDetectorModule.listDetectorInfoSQ.Add(new NMDetectorItem());
            }
            return inst;
        }

        private static SPECTContrastQuantitativeProcessUnit Unit(NovelInstance spect)
        {
            SPECTContrastQuantitativeProcessUnit unit = new SPECTContrastQuantitativeProcessUnit();
            unit.SetInputSpectData(spect);
            // This CT has only a size and an empty DICOM file. That is enough to satisfy the CT
            // check in PrepareParam; the noCT unit shows that leaving the CT out fails.
            unit.SetInputCTData(new NovelInstance { Width = 512, Height = 512, DcmFileObj = new DicomFile() });
            // Both ROI paths are set so the later assertions can tell which one PrepareParam
            // picked.
            unit.ContrastROIFile = "contrast.roi";
            unit.QuantitativeROIFile = "quantitative.voi";
            return unit;
        }

        [Fact]
        public void PrepareParamForStandardContrast()
        {
            // Two detectors of 3 frames each: the data file holds 3 slices. The DICOM slice
            // thickness keeps its decimal point in a comma locale.
            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            SPECTContrastQuantitativeProcessUnit unit = Unit(Recon(128, 64, 6, "PARA", "3.5", 2));
            SPECTContrastQuantitativeParam param = new SPECTContrastQuantitativeParam();
            string parFile = "";

            try
            {
                Assert.True(unit.PrepareParam(ref param, ref parFile, true));
            }
            finally
            {
                // The culture is restored even when the assertion fails, so other tests on this
                // thread don't run under de-DE.
                CultureInfo.CurrentCulture = saved;
            }

            // X and Y come from Width and Height. Z is 6 frames / 2 detectors = 3.
            Assert.Equal(new[] { 128, 64, 3 }, new[] { param.nSPECTXDimSize, param.nSPECTYDimSize, param.nSPECTZSlices });
            // X takes the column spacing (PixelSpacing[1] = 2) and Y the row spacing
            // (PixelSpacing[0] = 4). Z is the DICOM slice thickness, 3.5, read without the comma
            // locale turning it into 35.
            Assert.Equal(new[] { 2.0f, 4.0f, 3.5f }, new[] { param.fSPECTXPixelSize, param.fSPECTYPixelSize, param.fSPECTZPixelSize });
            // The test never sets these concentrations, so the unit or the param supplies them.
            Assert.Equal(new[] { 4.8f, 0.33f }, new[] { param.fHotActiveConcentration, param.fBackgroundActiveConcentration });
            // A PARA collimator gives nIsMPHIn 0, and passing true gives selection 0 (contrast)
            // with 12 background ROIs.
            Assert.Equal(new[] { 12, 0, 0 }, new[] { param.nNumBGroundROI, param.nIsMPHIn, param.nAlgorithmSelection });
            Assert.Equal("contrast.roi", param.strTxtCoordinatesPath);
            Assert.EndsWith(".par", parFile);
            // The data file name is the par path without ".par" plus "SpectInput.dat", so "X.par"
            // pairs with "XSpectInput.dat".
            Assert.Equal(parFile.Substring(0, parFile.Length - ".par".Length) + "SpectInput.dat", param.strInSPECTBinFilePath);
        }

        [Fact]
        public void PrepareParamForMultiPinholeQuantitativeAccuracy()
        {
            SPECTContrastQuantitativeProcessUnit unit = Unit(Recon(64, 64, 2, "PINH", null));
            SPECTContrastQuantitativeParam param = new SPECTContrastQuantitativeParam();
            string parFile = "";

            Assert.True(unit.IsMPHIn());
            // Passing false chooses quantitative accuracy. It gives selection 1 and the VOI path,
            // and the PINH collimator gives 6 background ROIs.
            Assert.True(unit.PrepareParam(ref param, ref parFile, false));

            Assert.Equal(new[] { 6, 1, 1 }, new[] { param.nNumBGroundROI, param.nIsMPHIn, param.nAlgorithmSelection });
            Assert.Equal("quantitative.voi", param.strTxtCoordinatesPath);
            Assert.Equal(1.0f, param.fSPECTZPixelSize);
        }

        [Fact]
        public void MissingInputsStopPrepareParamAndCalculate()
        {
            SPECTContrastQuantitativeParam param = new SPECTContrastQuantitativeParam();
            string parFile = "";
            SPECTContrastQuantitativeProcessUnit noCT = new SPECTContrastQuantitativeProcessUnit();
            noCT.SetInputSpectData(Recon(64, 64, 2, "PARA", "4"));
            // The SPECT is null, while the CT and the ROI paths are set as usual.
            SPECTContrastQuantitativeProcessUnit noSpect = Unit(null);
            // Without the projection there is no frame duration, so the image data cannot be
            // written and the algorithm must not run.
            SPECTContrastQuantitativeProcessUnit noProjection = Unit(Recon(4, 4, 2, "PARA", "4"));
            // This is the folder the unit writes its SpectInput.dat files to. The finally block
            // removes any file that the failed Calculate leaves there.
            string algorithmFolder = Directory.GetCurrentDirectory() + "\\SystemAlgorithDll\\";

            Assert.False(noCT.PrepareParam(ref param, ref parFile, true));
            Assert.False(noCT.Calculate(true));
            Assert.False(noSpect.PrepareParam(ref param, ref parFile, true));
            Assert.False(noSpect.IsMPHIn());
            // A failed PrepareParam leaves parFile unchanged.
            Assert.Equal("", parFile);
            try
            {
                Assert.False(noProjection.Calculate(true));
            }
            finally
            {
                foreach (string file in Directory.GetFiles(Path.GetDirectoryName(algorithmFolder + "x")))
                {
                    if (file.StartsWith(algorithmFolder) && file.EndsWith("SpectInput.dat"))
                    {
                        File.Delete(file);
                    }
                }
            }
        }

        [Fact]
        public void GenerateROIFileWritesOneLinePerROI()
        {
            CultureInfo saved = CultureInfo.CurrentCulture;
            // A comma locale still writes decimal points, or the ", " separators would be lost.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            SPECTContrastQuantitativeProcessUnit unit = new SPECTContrastQuantitativeProcessUnit();
            List<float[]> rois = new List<float[]> { new[] { 12.5f, 30f, 8f, 6.5f }, new[] { 1.23456f, 2f, 3f, 18.5f } };
            // Passing true writes a .roi file; false writes a .voi file.
            string roiFile = unit.generateROIFile(rois, true);
            string voiFile = unit.generateROIFile(rois.GetRange(0, 1), false);
            try
            {
                Assert.EndsWith(".roi", roiFile);
                Assert.EndsWith(".voi", voiFile);
                // Each value is written with four decimals and ", " between values, so 1.23456
                // becomes 1.2346.
                Assert.Equal(new[] { "12.5000, 30.0000, 8.0000, 6.5000", "1.2346, 2.0000, 3.0000, 18.5000" }, File.ReadAllLines(roiFile));
                Assert.Equal(new[] { "12.5000, 30.0000, 8.0000, 6.5000" }, File.ReadAllLines(voiFile));
            }
            finally
            {
                // The temporary files are deleted and the culture is restored whether or not the
                // assertions passed.
                File.Delete(roiFile);
                File.Delete(voiFile);
                CultureInfo.CurrentCulture = saved;
            }
        }
    }
}
