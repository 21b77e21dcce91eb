/*
 * Hands out a new NovelGFCreator each time a creator is requested.
 */
using NovelGeneralCreatorNS;
using NovelQCSPECTContrastQuantitativeActivityNS;

namespace NovelGeneralFactoryNS
{
    public class DllMain
    {
        public INovelGeneralCreator CreateGFCreator()
        {
            return new NovelGFCreator();
        }
    }
}
