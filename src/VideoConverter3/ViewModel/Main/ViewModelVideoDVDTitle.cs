using System.Collections.ObjectModel;
using Ralbevel.Localization;

namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// One title of a DVD in the video list.
    /// </summary>
    internal class ViewModelVideoDVDTitle : ViewModelConvertItem {

        #region variables
        private ViewModelVideo _parent;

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
