using Ralbevel.ApplicationUtils;

namespace VideoConverter3.ViewModel.Main {
    internal class ViewModelVideoInformation : ViewModelBase {

        #region variables

        private string _saveDir;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        public ViewModelVideoInformation() {
            _saveDir = AppHelper.Instance.GetCommonVideoFolder();
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        /// <summary>
        /// The folder the converted files are written to; the user's video folder at start.
        /// </summary>
        public string SaveDir {
            get {
                return _saveDir;
            }
            set {
                _saveDir = value;

                OnPropertyChanged( "SaveDir" );
            }
        }

        /// <summary>
        /// The current profile's image enhance mode choice; null when the profile has no
        /// eImageEnhanceMode.
        /// </summary>
        public int? Quality {
            get {
                VideoProfileElement element = VideoProfileElement.Element( "m_CmFile/eImageEnhanceMode" );
                if( element == null ) {
                    return null;
                }

                return (int)element["dwUserChoice"];
            }
            set {
                VideoProfileElement element = VideoProfileElement.Element( "m_CmFile/eImageEnhanceMode" );
                if( element != null ) {
                    element["dwUserChoice"] = value;

                    OnPropertyChanged( "Quality" );
                }
            }
        }

        /// <summary>
        /// Whether the current profile has an image enhance mode.
        /// </summary>
        public bool QualityIsInProfile {
            get {
                return VideoProfileElement.Element( "m_CmFile/eImageEnhanceMode" ) != null;
            }
        }

        #endregion properties---------------------------------------------------------------------------------------
    }// class
}// namespace
