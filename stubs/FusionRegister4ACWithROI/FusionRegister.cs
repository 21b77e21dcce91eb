// Stand-in for the host's CT/SPECT fusion control (FusionRegister4ACWithROI.FusionRegister). The
// renderer is not rebuilt: the control keeps the fusion geometry and its MPR view controller, and
// shows a plain placeholder naming what it fuses.
using System;
using System.Windows;
using System.Windows.Controls;
using Novel3DImageControllerNS;
using Novel3DModel;
using NovelImageControllerNS;

namespace FusionRegister4ACWithROI
{
    public class FusionRegister : UserControl
    {
        /// <summary>
        /// The MPR fusion view, set by updateFusionData.
        /// </summary>
        public NovelImageViewController m_fusionController = null;

        private readonly TextBlock m_placeholder = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Text = "CT/SPECT fusion: no data"
        };

        public Novel3DVolumeModel SpectVolume { get; private set; }

        public FusionRegister()
        {
            Content = m_placeholder;
        }

        /// <summary>
        /// Fuses the SPECT volume onto the CT: the fusion volume has the CT origin and square
        /// pixels of the smallest CT spacing. The last three arguments are not used here.
        /// </summary>
        public void updateFusionData(Novel3DVolumeModel ct, Novel3DVolumeModel spect, object reserved1, object reserved2, object reserved3)
        {
            SpectVolume = spect;
            Novel3DFusionVolumeModel fusion = new Novel3DFusionVolumeModel
            {
                OriginX = ct.OriginX,
                OriginY = ct.OriginY,
                OriginZ = ct.OriginZ,
                ImageSpacing = Math.Min(ct.SpacingX, Math.Min(ct.SpacingY, ct.SpacingZ))
            };
            m_fusionController = new NovelMPRFusionThreeViewControllerForVOI(fusion, spect);
            m_placeholder.Text = $"CT/SPECT fusion: CT {ct.SizeX}x{ct.SizeY}x{ct.SizeZ}, " +
                $"SPECT {spect.SizeX}x{spect.SizeY}x{spect.SizeZ}, {fusion.ImageSpacing} mm per pixel";
        }
    }
}
