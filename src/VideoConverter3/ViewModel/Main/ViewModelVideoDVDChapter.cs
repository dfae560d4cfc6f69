using Ralbevel.Localization;

namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// One chapter of a DVD title in the video list.
    /// </summary>
    internal class ViewModelVideoDVDChapter : ViewModelConvertItem {

        #region variables
        private ViewModelVideoDVDTitle _parent;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parent">The title the chapter belongs to.</param>
        public ViewModelVideoDVDChapter( ViewModelVideoDVDTitle parent ) {
            _parent = parent;
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        #region chapter information

        // What the analysis found: set before the element is listed and not changed afterwards.

        /// <summary>
        /// Zero-based; shown one higher.
        /// </summary>
        public int ChapterNumber { get; set; }
        public string Duration { get; set; }
        public double dDuration { get; set; }

        /// <summary>
        /// Seconds from the start of the title.
        /// </summary>
        public double StartTime { get; set; }

        #endregion chapter information

        #region title

        /// <summary>
        /// Named after its title, as the analysis names a chapter: "DVD - Title 2 - Chapter 3".
        /// </summary>
        public string Title {
            get {
                return _parent.Title + " - " + TranslationManager.Instance.Translate( "IDS_DLG_T0_CHAPTER" ) + " " + ( ChapterNumber + 1 );
            }
        }
        #endregion title

        #endregion properties---------------------------------------------------------------------------------------
    }// class
}// namespace
