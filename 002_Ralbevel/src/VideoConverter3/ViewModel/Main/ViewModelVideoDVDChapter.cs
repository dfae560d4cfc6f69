using Ralbevel.Localization;

namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// One chapter of a DVD title in the video list.
    /// </summary>
    internal class ViewModelVideoDVDChapter : ViewModelBase {

        #region variables

        private ViewModelVideoDVDTitle _parent;

        private bool? _isChecked;
        private bool _isConverting;
        private double _convertProgress;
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

        /// <summary>
        /// Cut points in seconds; 0 converts the whole chapter.
        /// </summary>
        public double StartCut { get; set; }
        public double StopCut { get; set; }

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

        #region ischecked

        /// <summary>
        /// 
        /// </summary>
        public bool? IsChecked {
            get {
                return _isChecked;
            }
            set {
                _isChecked = value;

                OnPropertyChanged( "IsChecked" );
            }
        }
        #endregion ischecked

        #region isconverting

        /// <summary>
        /// 
        /// </summary>
        public bool IsConverting {
            get {
                return _isConverting;
            }
            set {
                _isConverting = value;

                OnPropertyChanged( "IsConverting" );
            }
        }
        #endregion isconverting

        #region convertprogress

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public double ConvertProgress {
            get {
                return _convertProgress;
            }
            set {
                _convertProgress = value;

                OnPropertyChanged( "ConvertProgress" );
            }
        }
        #endregion convertprogress

        #endregion properties---------------------------------------------------------------------------------------
    }// class
}// namespace
