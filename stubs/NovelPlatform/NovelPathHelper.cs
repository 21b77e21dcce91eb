// Stand-in for the host's path helper (NovelPathHelper): where the algorithm templates lie.
using System.IO;

namespace NovelPathHelper
{
    public static class AlgorithmHelper
    {
        /// <summary>
        /// The NEMA algorithm templates, under the working directory's SystemAlgorithDll.
        /// </summary>
        public static string AlgorithmNEMA_TemplatesPath
        {
            get { return Directory.GetCurrentDirectory() + "\\SystemAlgorithDll\\NEMA_Templates"; }
        }
    }
}
