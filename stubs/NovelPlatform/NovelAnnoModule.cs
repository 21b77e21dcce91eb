// Stand-in for the host's annotation library (NovelAnnoModule): the ROI shapes laid on an image
// view, kept by the view's annotation controller.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace NovelAnnoModule
{
    /// <summary>
    /// Annotation shapes; both ellipse types make an ellipse.
    /// </summary>
    public enum eAnnoType
    {
        eAnnoAnno_Ellipse,
        ePropErllipse
    }

    public class NovelAnnoObject
    {
        public Color AnnoColor { get; set; }
        public bool IsLockedAnnoSize { get; set; }
        public bool IsSelectedAnno { get; set; }
    }

    /// <summary>
    /// An ellipse within its bounding rectangle, in view pixels.
    /// </summary>
    public class NovelEllipseAnnoObject : NovelAnnoObject
    {
        private readonly Rect m_rect;

        public NovelEllipseAnnoObject(Rect rect)
        {
            m_rect = rect;
        }

        public Rect GetAnnRect()
        {
            return m_rect;
        }
    }

    /// <summary>
    /// The annotations of one image view.
    /// </summary>
    public class NovelAnnoController
    {
        private readonly List<NovelAnnoObject> m_annoObjects = new List<NovelAnnoObject>();

        /// <summary>
        /// Adds the ellipse spanned by two corner points.
        /// </summary>
        public NovelAnnoObject AddAnnoObject(eAnnoType annoType, Point[] points)
        {
            NovelAnnoObject annoObject = new NovelEllipseAnnoObject(new Rect(points[0], points[1]));
            m_annoObjects.Add(annoObject);
            return annoObject;
        }
    }
}
