// Stand-in for the host's plug-in creator interface (NovelGeneralCreatorNS): the host asks a
// plug-in's DllMain for a creator and makes its classes by name through it.
namespace NovelGeneralCreatorNS
{
    /// <summary>
    /// Creator of the classes that a plug-in offers to the host.
    /// </summary>
    public interface INovelGeneralCreator
    {
        /// <summary>
        /// Names of the classes that CreateObject makes.
        /// </summary>
        string[] GFClassList { get; set; }

        /// <summary>
        /// Makes the class of that name, or returns null.
        /// </summary>
        object CreateObject(string strClassName);
    }
}
