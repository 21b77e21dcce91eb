/*
 * Creates the contrast and quantitative-accuracy activity by class name: GFClassList reports the
 * single supported name, and CreateObject returns a new activity for exactly that name, case
 * included, and null for any other.
 */
namespace NovelQCSPECTContrastQuantitativeActivityNS
{
    using NovelGeneralCreatorNS;

    public class NovelGFCreator : INovelGeneralCreator
    {
        public string[] GFClassList
        {
            get
            {
                return this.SupportClassNames;
            }
            // Assignments are ignored; the getter always returns SupportClassNames.
            set
            {
            }
        }

        public object CreateObject(string strClassName)
        {
            object ret = null;

            switch (strClassName)
            {
                case "NovelQCSPECTContrastQuantitativeActivity":
                    ret = new NovelQCSPECTContrastQuantitativeActivity();
                    break;
            }
            return ret;
        }

        private string[] SupportClassNames = new string[]
        {
            "NovelQCSPECTContrastQuantitativeActivity"
        };
    }
}
