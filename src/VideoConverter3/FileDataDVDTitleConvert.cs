using System.Collections.Generic;

namespace VideoConverter3
{
    /// <summary>
    /// A DVD title to convert, whole or as the chapters in Chapters. Language and Subpicture index
    /// the title's lists, where 0 is none.
    /// </summary>
    class FileDataDVDTitleConvert : IFileDataConvert
    {
        public int UniqueIdentifier { get; set; }

        public FileDataConvert Parent;

        public string FileName;

        public double StartCut;

        public double StopCut;

        public int TitleNumber;

        public int Language;

        public int Subpicture;

        public IList<FileDataDVDChapterConvert> Chapters;
    }
}
