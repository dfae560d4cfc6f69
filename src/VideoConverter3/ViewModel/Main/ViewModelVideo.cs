using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// One file or DVD in the video list.
    /// </summary>
    internal class ViewModelVideo : ViewModelConvertItem {

        #region variables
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

        #endregion file information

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
