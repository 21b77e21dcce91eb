// Stand-in for the host's 3D volume models (Novel3DModel): the geometry of a volume that the
// renderer, which is not rebuilt here, would draw.
namespace Novel3DModel
{
    /// <summary>
    /// Geometry of one volume: origin and spacing in mm, size in voxels.
    /// </summary>
    public class Novel3DVolumeModel
    {
        public double OriginX { get; set; }
        public double OriginY { get; set; }
        public double OriginZ { get; set; }

        public double SpacingX { get; set; } = 1.0;
        public double SpacingY { get; set; } = 1.0;
        public double SpacingZ { get; set; } = 1.0;

        public int SizeX { get; set; }
        public int SizeY { get; set; }
        public int SizeZ { get; set; }
    }

    /// <summary>
    /// The volume of a fusion view, drawn in square pixels of ImageSpacing mm.
    /// </summary>
    public class Novel3DFusionVolumeModel : Novel3DVolumeModel
    {
        public double ImageSpacing { get; set; } = 1.0;
    }
}
