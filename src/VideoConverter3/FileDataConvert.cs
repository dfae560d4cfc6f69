using System.Collections.Generic;

namespace VideoConverter3
{
    /// <summary>
    /// A file or a DVD to convert. For a DVD, IsDVD is set and Titles holds the titles to convert.
    /// Cuts are seconds; a StopCut of 0 converts to the end.
    /// </summary>
    class FileDataConvert : IFileDataConvert
    {
        public int UniqueIdentifier { get; set; }

        public string File;

        public string FileName;

        public double StartCut;

        public double StopCut;

        public bool IsDVD;

        public IList<FileDataDVDTitleConvert> Titles;

        public string MetaTitle;

        public string MetaArtist;

        public string MetaAlbum;

        public string MetaComment;
    }
}
