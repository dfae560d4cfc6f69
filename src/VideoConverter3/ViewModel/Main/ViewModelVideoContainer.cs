/*
 * Holds the video view's visibility flag and the list and information view models it shows, so
 * bindings reach both through one object.
 */
namespace VideoConverter3.ViewModel.Main {
    internal class ViewModelVideoContainer : ViewModelBase {

        #region variables

        private bool _visibility = true;

        private ViewModelVideoList _videoList;
        private ViewModelVideoInformation _videoInformation;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        public ViewModelVideoContainer() {
            // The properties have no setters, so these two instances stay the same for the
            // container's life and bindings to them never need a change notification.
            _videoList = new ViewModelVideoList();
            _videoInformation = new ViewModelVideoInformation();
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        /// <summary>
        /// The video list is the view shown at start.
        /// </summary>
        public bool Visibility {
            get {
                return _visibility;
            }
            set {
                _visibility = value;

                // Raised on every set, even when the value does not change.
                OnPropertyChanged( "Visibility" );
            }
        }

        public ViewModelVideoList VideoList {
            get {
                return _videoList;
            }
        }

        public ViewModelVideoInformation VideoInformation {
            get {
                return _videoInformation;
            }
        }

        #endregion properties---------------------------------------------------------------------------------------
    }// class
}// namespace
