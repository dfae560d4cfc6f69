/*
 * Links a DVD, one of its titles and one of that title's chapters through Parent, and checks that
 * GetSourceFile reports the DVD's own File, VIDEO_TS, at every level.
 */
using Xunit;

namespace VideoConverter3.Tests
{
    public class ConverterUtTests
    {
        [Fact]
        public void AnErrorOnADVDTitleOrChapterNamesTheDVD()
        {
            var dvd = new FileDataConvert { File = "VIDEO_TS", IsDVD = true };
            var title = new FileDataDVDTitleConvert { Parent = dvd };
            var chapter = new FileDataDVDChapterConvert { Parent = title };
            var converter = new ConverterUt();

            Assert.Equal("VIDEO_TS", converter.GetSourceFile(dvd));
            Assert.Equal("VIDEO_TS", converter.GetSourceFile(title));
            Assert.Equal("VIDEO_TS", converter.GetSourceFile(chapter));
        }
    }
}
