using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// One file or DVD in the video list.
    /// </summary>
    internal class ViewModelVideo : ViewModelBase {

        #region variables

        private bool? _isChecked;
        private bool _isConverting;
        private double _convertProgress;
        private BitmapSource _image;
        private bool _isImageLoaded;

        private ObservableCollection<ViewModelVideoDVDTitle> _titles;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        public ViewModelVideo() {
            _titles = new ObservableCollection<ViewModelVideoDVDTitle>();
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        #region file information

        // What the analysis found: set before the element is listed and not changed afterwards.

        public string Path { get; set; }
        public string Title { get; set; }
        public string Resolution { get; set; }
        public string Framerate { get; set; }
        public string Bitrate { get; set; }
        public string Duration { get; set; }
        public string Format { get; set; }
        public HDX4MediaRevealLib.EMR_FILE_FORMAT EMRFormat { get; set; }
        public bool IsDVD { get; set; }

        /// <summary>
        /// The number of the DVD's longest title.
        /// </summary>
        public int MainTitle { get; set; }

        /// <summary>
        /// Cut points in seconds; 0 converts the whole file.
        /// </summary>
        public double StartCut { get; set; }
        public double StopCut { get; set; }

        #endregion file information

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

        #region image

        /// <summary>
        /// The thumbnail or cover; it arrives after the element is listed.
        /// </summary>
        public BitmapSource Image {
            get {
                return _image;
            }
            set {
                _image = value;

                OnPropertyChanged( "Image" );
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool IsImageLoaded {
            get {
                return _isImageLoaded;
            }
            set {
                _isImageLoaded = value;

                OnPropertyChanged( "IsImageLoaded" );
            }
        }
        #endregion image

        #region titles

        /// <summary>
        /// The titles of a DVD; empty for a file.
        /// </summary>
        public ObservableCollection<ViewModelVideoDVDTitle> Titles {
            get {
                return _titles;
            }
        }
        #endregion titles

        #endregion properties---------------------------------------------------------------------------------------

        #region functions

        /// <summary>
        /// The hash code is the path's, so the same file or DVD is listed only once.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode() {
            return Path.GetHashCode();
        }// function

        #endregion functions---------------------------------------------------------------------------------------
    }// class
}// namespace
