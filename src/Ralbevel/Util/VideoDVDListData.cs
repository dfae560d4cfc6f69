using System.Collections;

namespace Ralbevel.Util
{
    /// <summary>
    /// Holds the row type that MediaReveal fills for each DVD title, DVD chapter or audio CD track.
    /// </summary>
    public class VideoDVDListData
    {
        /// <summary>
        /// One row. iChapter -1 marks a title row. The name lists and the ID lists run in parallel.
        /// </summary>
        public class VideoDVDListItem
        {
            public string FileName;
            public string FileLink;
            public string FileDuration;
            public string FileScreensize;
            public string FileFramerate;
            public string FileBitrate;
            public string VideoRate;
            public string AudioRate;
            public string MetaTitle;
            public string MetaArtist;
            public string MetaAlbum;
            public string MetaComment;
            public string TitleNode;

            public long lDuration;
            public double Duration;
            public long lStartTime;

            public int iTitle;
            public int iChapter;
            public int iNumberOfChapters;
            public int iSelectedLanguage;
            public int iSelectedSubpicture;

            public bool IsSelected;
            public System.Windows.Visibility Visibility;

            public ArrayList ColLanguages;
            public ArrayList ColSubpictures;
            /// <summary>
            /// Filled with ArrayLists of int and read as int items, so they are dynamic.
            /// </summary>
            public dynamic ColLanguageIDs;
            public dynamic ColSubpictureIDs;
        }
    }
}
