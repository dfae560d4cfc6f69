using System.Collections.Generic;
using Ralbevel.Exceptions;
using Xunit;

namespace VideoConverter3.Tests
{
    public class ConverterUtTests
    {
        [Fact]
        public void ConvertingWithoutTheEngineReportsItMissing()
        {
            var files = new List<FileDataConvert> { new FileDataConvert { File = "clip.avi", FileName = "clip" } };

            var error = Assert.Throws<MissingComponentException>(() =>
                new ConverterUt().ConvertVideoFile(files, "out", "mp4", "<VideoProfile />", false, 0));
            Assert.Contains("HDX4MediaConverter2", error.Message);
        }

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
