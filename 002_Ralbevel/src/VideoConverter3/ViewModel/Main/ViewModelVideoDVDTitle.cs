using System.Collections.ObjectModel;
using Ralbevel.Localization;

namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// One title of a DVD in the video list.
    /// </summary>
    internal class ViewModelVideoDVDTitle : ViewModelBase {

        #region variables

        private ViewModelVideo _parent;

        private bool? _isChecked;
        private bool _isConverting;
        private double _convertProgress;
        private int _selectedLanguage;
        private int _selectedSubpicture;

        private ObservableCollection<ViewModelVideoDVDChapter> _chapters;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parent">The DVD the title belongs to.</param>
        public ViewModelVideoDVDTitle( ViewModelVideo parent ) {
            _parent = parent;
            _chapters = new ObservableCollection<ViewModelVideoDVDChapter>();
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        #region title information

        // What the analysis found: set before the element is listed and not changed afterwards.

        /// <summary>
        /// Zero-based; shown one higher.
        /// </summary>
        public int TitleNumber { get; set; }
        public string Duration { get; set; }
        public double dDuration { get; set; }
        public ObservableCollection<string> Languages { get; set; }
        public ObservableCollection<string> Subpictures { get; set; }
        public ObservableCollection<int> LanguageIDS { get; set; }
        public ObservableCollection<int> SubpictureIDS { get; set; }

        /// <summary>
        /// Cut points in seconds; 0 converts the whole title.
        /// </summary>
        public double StartCut { get; set; }
        public double StopCut { get; set; }

        #endregion title information

        #region title

        /// <summary>
        /// Named after the DVD, as the analysis names a title: "DVD - Title 2".
        /// </summary>
        public string Title {
            get {
                return _parent.Title + " - " + TranslationManager.Instance.Translate( "IDS_DLG_T0_TITLE" ) + " " + ( TitleNumber + 1 );
            }
        }
        #endregion title

        #region selectedlanguage

        /// <summary>
        /// Index into Languages.
        /// </summary>
        public int SelectedLanguage {
            get {
                return _selectedLanguage;
            }
            set {
                _selectedLanguage = value;

                OnPropertyChanged( "SelectedLanguage" );
            }
        }
        #endregion selectedlanguage

        #region selectedsubpicture

        /// <summary>
        /// Index into Subpictures.
        /// </summary>
        public int SelectedSubpicture {
            get {
                return _selectedSubpicture;
            }
            set {
                _selectedSubpicture = value;

                OnPropertyChanged( "SelectedSubpicture" );
            }
        }
        #endregion selectedsubpicture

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

        #region chapters

        /// <summary>
        /// 
        /// </summary>
        public ObservableCollection<ViewModelVideoDVDChapter> Chapters {
            get {
                return _chapters;
            }
        }
        #endregion chapters

        #endregion properties---------------------------------------------------------------------------------------
    }// class
}// namespace
