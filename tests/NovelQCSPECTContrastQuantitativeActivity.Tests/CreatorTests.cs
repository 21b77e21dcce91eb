/*
 * Checks that the plug-in's DllMain creator offers exactly one class name, that CreateObject
 * builds that activity with its process unit already set, and that a name it does not offer gives
 * null.
 */
using NovelGeneralCreatorNS;
using NovelGeneralFactoryNS;
using NovelQCSPECTContrastQuantitativeActivityNS;
using Xunit;

namespace NovelQCSPECTContrastQuantitativeActivity.Tests
{
    public class CreatorTests
    {
        [Fact]
        public void HostStartCreatesTheActivityByItsNameOnly()
        {
            INovelGeneralCreator creator = new DllMain().CreateGFCreator();

            Assert.Equal(new[] { "NovelQCSPECTContrastQuantitativeActivity" }, creator.GFClassList);
            var activity = Assert.IsType<NovelQCSPECTContrastQuantitativeActivityNS.NovelQCSPECTContrastQuantitativeActivity>(
                creator.CreateObject("NovelQCSPECTContrastQuantitativeActivity"));
            Assert.Equal("NovelQCSPECTContrastQuantitativeActivity", activity.ActivityName);
            Assert.NotNull(activity.ContrastQuantitativeProcessUnit);
            // A name outside GFClassList must return null; if CreateObject threw instead, this
            // assertion would fail.
            Assert.Null(creator.CreateObject("OtherActivity"));
        }
    }
}
