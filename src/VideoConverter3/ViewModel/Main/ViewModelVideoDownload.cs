/*
 * Backs the download view: it holds whether the view is shown and the address the user typed, and
 * CheckUrlCommand turns that address into a loaded item. The command warns and stops if the
 * address is not an absolute http or https address. Otherwise it hands the address to
 * FileUt.Instance.ParseFile and then switches the main window back to the video list through
 * ViewModelMain.VMMain. ViewModelMain sets Visibility, turning off the other views whenever it
 * shows one.
 */
using System;
using System.Windows.Forms;

namespace VideoConverter3.ViewModel.Main {
    internal class ViewModelVideoDownload : ViewModelBase {

        #region variables

        private bool _visibility;
        private string _url;

        private System.Windows.Input.ICommand _checkUrlCommand;
        #endregion

        #region properties

        /// <summary>
        /// 
        /// </summary>
        public bool Visibility {
            get {
                return _visibility;
            }
            set {
                _visibility = value;

                OnPropertyChanged( "Visibility" );
            }
        }

        /// <summary>
        /// The address the user typed.
        /// </summary>
        public string Url {
            get {
                return _url;
            }
            set {
                _url = value;

                OnPropertyChanged( "Url" );
            }
        }

        #endregion properties---------------------------------------------------------------------------------------

        #region commands

        /// <summary>
        /// Loads the typed address like a dropped file (Enter in the main window calls it too).
        /// </summary>
        public System.Windows.Input.ICommand CheckUrlCommand {
            get {
                // Built on first read and kept afterwards, so every binding gets the same command
                // object.
                if( _checkUrlCommand == null ) {
                    _checkUrlCommand = new VideoConverter3.Utils.RelayCommand( param => ExecuteCheckUrlCommand( param ) );
                }

                return _checkUrlCommand;
            }
        }

        private void ExecuteCheckUrlCommand( object parameter ) {
            Uri uri;
            // The checks are joined by ||, so uri is read only after TryCreate succeeded; a
            // relative address such as videos/a.mp4 fails TryCreate, and an absolute ftp address
            // fails the scheme test.
            if( string.IsNullOrEmpty( Url ) || !Uri.TryCreate( Url, UriKind.Absolute, out uri ) || ( uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps ) ) {
                string errorText = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_MSG_T0_URL_NOT_VALID" ).ToString();
                string caption = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_T0_APPLICATION_NAME" ).ToString();

                System.Windows.Forms.MessageBox.Show( errorText, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );
                return;
            }

            VideoConverter3.Utils.FileUt.Instance.ParseFile( Url );

            // Runs only after ParseFile returned, and hides the download view along with the
            // advanced settings.
            ViewModelMain.VMMain.ShowVideoContainer();
        }// void

        #endregion commands
    }// class
}// namespace
