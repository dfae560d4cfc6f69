/*
 * One submenu of the navigation bar: it lists the profiles VideoProfileManager gives for one
 * category id, read once when the submenu is built. ChooseProfileCommand makes the chosen profile
 * current and then calls ViewModelMain.VMMain.OnProfileChanged, so the advanced settings and the
 * video information re-read every property from the new profile.
 */
using System.Collections.Generic;

namespace VideoConverter3.ViewModel.Navigation {
    internal class ViewModelNavigationSub : ViewModelBase {

        #region variables

        private IList<VideoProfile> _profiles;

        private System.Windows.Input.ICommand _chooseProfileCommand;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        /// <param name="categoryId">The category id whose profiles are listed.</param>
        public ViewModelNavigationSub( string categoryId ) {
            _profiles = VideoProfileManager.GetProfileFromCategory( categoryId );
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        /// <summary>
        /// 
        /// </summary>
        public IList<VideoProfile> Profiles {
            get {
                return _profiles;
            }
        }

        #endregion properties---------------------------------------------------------------------------------------

        #region commands

        /// <summary>
        /// Takes the chosen VideoProfile as its parameter.
        /// </summary>
        public System.Windows.Input.ICommand ChooseProfileCommand {
            get {
                if( _chooseProfileCommand == null ) {
                    // Built on first read and reused afterwards.
                    _chooseProfileCommand = new VideoConverter3.Utils.RelayCommand( param => ExecuteChooseProfileCommand( param ) );
                }

                return _chooseProfileCommand;
            }
        }

        private void ExecuteChooseProfileCommand( object parameter ) {
            // The cast throws if the parameter is not a VideoProfile; a null parameter passes the
            // cast and sets CurrentProfile to null.
            VideoProfileManager.CurrentProfile = ( VideoProfile )parameter;

            // The advanced settings and the quality show the new profile.
            ViewModelMain.VMMain.OnProfileChanged();
        }

        #endregion commands
    }
}
