/*
 * Shows a CT volume fused with a reconstructed SPECT volume in a user control no smaller than 512
 * by 768. setDataSrc builds the CT volume from a series and the SPECT volume from an instance,
 * using that instance's detector origin, pixel spacing and slice thickness, then passes both to
 * the fusionView element. Any exception is caught and only its message is written to the console.
 */
using FusionRegister4ACWithROI;
using Novel3DModel;
using NovelGeneralActivity;
using NovelImageInterface.USPECT;
using NovelImageObjectNS;
using NovelProtocolInterface;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    /// <summary>
    /// FusionView.xaml 的交互逻辑
    /// </summary>
    public partial class FusionView : UserControl
    {
        private Novel3DVolumeModel VolumeSPECT { get { return m_volSPECT; } }
        private Novel3DVolumeModel VolumeCT { get { return m_volCT; } }

        private Novel3DVolumeModel m_volSPECT = null;
        private Novel3DVolumeModel m_volCT = null;

        public FusionView()
        {
            InitializeComponent();

            // Bindings in the XAML resolve against this control itself.
            this.DataContext = this;
            this.MinWidth = 512;
            this.MinHeight = 768;
        }

        public void setDataSrc(NovelInstance reconedSpect, NovelSeries seriesCT)
        {
            try
            {
                // Built before the SPECT volume, so if a step before updateFusionData throws,
                // m_volCT already holds the new volume even though the fusion view was not given
                // it.
                m_volCT = VolumeCreator.createCTVolume(seriesCT);

                // The SPECT origin comes from the first detector item only, so the detector list
                // must hold at least one item with three position values, in DICOM text with a
                // decimal point.
                string[] strImagePositionSPECT = reconedSpect.nMDetectorModule.listDetectorInfoSQ[0].ImagePositionPatient;
                double[] imagePositionSPECT = new double[] {
                        Convert.ToDouble(strImagePositionSPECT[0], CultureInfo.InvariantCulture),
                        Convert.ToDouble(strImagePositionSPECT[1], CultureInfo.InvariantCulture),
                        Convert.ToDouble(strImagePositionSPECT[2], CultureInfo.InvariantCulture) };
                // DICOM PixelSpacing lists row spacing then column spacing, so X takes element 1
                // and Y element 0.
                double[] spacingSPECT = new double[] {
                        reconedSpect.PixelSpacing[1],
                        reconedSpect.PixelSpacing[0],
                        Utils2020.utils.getSliceThickness(reconedSpect) };

                m_volSPECT = VolumeCreator.createSpectVolume(reconedSpect, imagePositionSPECT, spacingSPECT);

                fusionView.updateFusionData(m_volCT, m_volSPECT, null, null, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
