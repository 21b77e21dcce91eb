// Stand-in for the host's 3D view controllers (Novel3DImageControllerNS): the CT/SPECT MPR fusion
// view with its VOIs and its MPR intersection. The renderer is not rebuilt here.
using System.Collections.Generic;
using System.Windows.Media;
using Novel3DModel;
using NovelImageControllerNS;

namespace Novel3DImageControllerNS
{
    public class Novel3DPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>
    /// An ellipsoid VOI, centre and radii in mm.
    /// </summary>
    public class Novel3DVOI
    {
        public string Name { get; set; }
        public float XCenterPos { get; set; }
        public float YCenterPos { get; set; }
        public float ZCenterPos { get; set; }
        public float XRadius { get; set; }
        public float YRadius { get; set; }
        public float ZRadius { get; set; }
        public Color VOIColor { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// A view that lays VOIs.
    /// </summary>
    public interface INovel3DVOIOperator
    {
        Novel3DVOI CreateNovel3DVOI(string name, float cx, float cy, float cz, float rx, float ry, float rz, Color color);

        void GetCurrentIntersection(ref Novel3DPoint point);

        void SetSelectedVOI(string name);
    }

    /// <summary>
    /// A view of a 3D volume.
    /// </summary>
    public class Novel3DViewController : NovelImageViewController
    {
        public Novel3DVolumeModel Volume3DModel { get; protected set; }
    }

    /// <summary>
    /// The three-view MPR fusion (index 2 of GetAllImageController is the radioactive view), whose
    /// intersection starts at the centre of the SPECT volume.
    /// </summary>
    public class NovelMPRFusionThreeViewControllerForVOI : Novel3DViewController, INovel3DVOIOperator
    {
        private readonly List<Novel3DVOI> m_VOIs = new List<Novel3DVOI>();
        private readonly Novel3DPoint m_intersection;

        public bool IsDrawCenterRect { get; set; }

        public NovelMPRFusionThreeViewControllerForVOI(Novel3DFusionVolumeModel fusionVolume, Novel3DVolumeModel spectVolume)
        {
            Volume3DModel = fusionVolume;
            for (int i = 0; i < 3; i++)
            {
                m_imageControllers.Add(new NovelImageController());
            }
            m_intersection = new Novel3DPoint
            {
                X = spectVolume.OriginX + spectVolume.SizeX * spectVolume.SpacingX * 0.5,
                Y = spectVolume.OriginY + spectVolume.SizeY * spectVolume.SpacingY * 0.5,
                Z = spectVolume.OriginZ + spectVolume.SizeZ * spectVolume.SpacingZ * 0.5
            };
        }

        public Novel3DVOI CreateNovel3DVOI(string name, float cx, float cy, float cz, float rx, float ry, float rz, Color color)
        {
            Novel3DVOI voi = new Novel3DVOI
            {
                Name = name,
                XCenterPos = cx,
                YCenterPos = cy,
                ZCenterPos = cz,
                XRadius = rx,
                YRadius = ry,
                ZRadius = rz,
                VOIColor = color
            };
            m_VOIs.Add(voi);
            return voi;
        }

        public void GetCurrentIntersection(ref Novel3DPoint point)
        {
            point = new Novel3DPoint { X = m_intersection.X, Y = m_intersection.Y, Z = m_intersection.Z };
        }

        /// <summary>
        /// Selects the VOI of that name and no other; "NULL" or an unknown name selects none.
        /// </summary>
        public void SetSelectedVOI(string name)
        {
            foreach (Novel3DVOI voi in m_VOIs)
            {
                voi.IsSelected = voi.Name == name;
            }
        }
    }
}
