// Stand-in for the host's 2D image controllers (NovelImageControllerNS): each image view of a
// view controller, with its annotations. The renderer is not rebuilt here.
using System.Collections.Generic;
using NovelAnnoModule;

namespace NovelImageControllerNS
{
    /// <summary>
    /// One image view.
    /// </summary>
    public class NovelImageController
    {
        public NovelAnnoController AnnoController { get; } = new NovelAnnoController();
    }

    /// <summary>
    /// A view made of several image views.
    /// </summary>
    public class NovelImageViewController
    {
        protected readonly List<NovelImageController> m_imageControllers = new List<NovelImageController>();

        public List<NovelImageController> GetAllImageController()
        {
            return m_imageControllers;
        }
    }
}
