/*
 * A mutable value type that holds one media item's probe results, mostly as display strings plus a
 * numeric duration, along with DVD title and chapter data and the audio-language and subpicture
 * choices. Titles and Chapters nest further FileData values, so a DVD can be held as a tree.
 * Because it is a struct, a copy gets its own scalar fields but shares the same list references.
 */
using System.Collections.Generic;

namespace VideoConverter3.Utils
{
    internal struct FileData
    {
        public string File;
        public string Title;
        public string Resolution;
        public string Framerate;
        public string Duration;
        public double dDuration;
        public string Bitrate;
        public string AudioBitrate;
        public HDX4MediaRevealLib.EMR_FILE_FORMAT EMRFormat;
        public string Format;
        public string MetaTitle;
        public string MetaArtist;
        public string MetaAlbum;
        public string MetaComment;
        public bool HasVideoStream;
        public HDX4MediaRevealLib.EMR_DRM_STATUS DVDStatus;
        public bool IsDVD;
        public int DVDTitleNumber;
        public int DVDChapterNumber;
        public double DVDChapterStartTime;
        public IList<FileData> Titles;
        public IList<FileData> Chapters;
        public int LanguageSelected;
        public int SubpictureSelected;
        public IList<int> LanguageIDS;
        public IList<int> SubpictureIDS;
        public IList<string> Languages;
        public IList<string> Subpictures;
    }
}
