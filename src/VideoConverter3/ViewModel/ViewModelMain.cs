using System;
using System.Windows.Interop;
using Brivelin.PrilaZo.Win32;
using Ralbevel.Localization;
using VideoConverter3.ViewModel.Main;
using VideoConverter3.ViewModel.Utils;

namespace VideoConverter3.ViewModel {
    internal class ViewModelMain : ViewModelBase {

        #region variables

        private ViewModelVideoContainer _videoContainer;
        private ViewModelVideoDownload _videoDownload;
        private ViewModelAdvancedSettings _advancedSettings;
        private ViewModelConvertBar _convertBar;
        private Navigation.ViewModelNavigationBar _navigationBar;

        private System.Windows.Input.ICommand _showVideoContainerCommand;
        private System.Windows.Input.ICommand _showAdvancedSettingsCommand;
        private System.Windows.Input.ICommand _showVideoDownloadCommand;
        #endregion

        #region constructor

        /// <summary>
        /// MainWindow.xaml creates the one instance as the window's DataContext; VMMain is set
        /// before the parts are created, so they can reach it.
        /// </summary>
        public ViewModelMain() {
            VMMain = this;

            _videoContainer = new ViewModelVideoContainer();
            _videoDownload = new ViewModelVideoDownload();
            _advancedSettings = new ViewModelAdvancedSettings();
            _convertBar = new ViewModelConvertBar();
            _navigationBar = new Navigation.ViewModelNavigationBar();
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        /// <summary>
        /// The instance the main window created.
        /// </summary>
        public static ViewModelMain VMMain {
            get;
            private set;
        }

        public ViewModelVideoContainer VideoContainer {
            get {
                return _videoContainer;
            }
        }

        public ViewModelVideoDownload VideoDownload {
            get {
                return _videoDownload;
            }
        }

        public ViewModelAdvancedSettings AdvancedSettings {
            get {
                return _advancedSettings;
            }
        }

        public ViewModelConvertBar ConvertBar {
            get {
                return _convertBar;
            }
        }

        public Navigation.ViewModelNavigationBar NavigationBar {
            get {
                return _navigationBar;
            }
        }

        #endregion properties---------------------------------------------------------------------------------------

        #region functions

        /// <summary>
        /// Shows the video list in place of the advanced settings or the download view.
        /// </summary>
        public void ShowVideoContainer() {
            AdvancedSettings.Visibility = false;
            VideoDownload.Visibility = false;
            VideoContainer.Visibility = true;
        }// void


        /// <summary>
        /// Called after VideoProfileManager.CurrentProfile was set: the views read the new profile.
        /// </summary>
        public void OnProfileChanged() {
            AdvancedSettings.OnPropertyChanged( string.Empty );
            VideoContainer.VideoInformation.OnPropertyChanged( string.Empty );
        }// void


        /// <summary>
        /// Starts the online update check for the main window in the current language.
        /// </summary>
        public void AutoUpdate() {
            IntPtr handle = new WindowInteropHelper( System.Windows.Application.Current.MainWindow ).Handle;

            if( AshInet2Api.Initialize( handle, TranslationManager.Instance.CurrentLanguage.Name ) ) {
                AshInet2Api.StartAllChecks();
            }
        }// void

        #endregion functions---------------------------------------------------------------------------------------

        #region commands

        /// <summary>
        /// Back to the video list.
        /// </summary>
        public System.Windows.Input.ICommand ShowVideoContainerCommand {
            get {
                if( _showVideoContainerCommand == null ) {
                    _showVideoContainerCommand = new VideoConverter3.Utils.RelayCommand( param => ShowVideoContainer() );
                }

                return _showVideoContainerCommand;
            }
        }

        /// <summary>
        /// Shows the advanced settings in place of the video list.
        /// </summary>
        public System.Windows.Input.ICommand ShowAdvancedSettingsCommand {
            get {
                if( _showAdvancedSettingsCommand == null ) {
                    _showAdvancedSettingsCommand = new VideoConverter3.Utils.RelayCommand( param => ExecuteShowAdvancedSettingsCommand( param ) );
                }

                return _showAdvancedSettingsCommand;
            }
        }

        private void ExecuteShowAdvancedSettingsCommand( object parameter ) {
            VideoContainer.Visibility = false;
            VideoDownload.Visibility = false;
            AdvancedSettings.Visibility = true;
        }// void

        /// <summary>
        /// Shows the download view in place of the video list.
        /// </summary>
        public System.Windows.Input.ICommand ShowVideoDownloadCommand {
            get {
                if( _showVideoDownloadCommand == null ) {
                    _showVideoDownloadCommand = new VideoConverter3.Utils.RelayCommand( param => ExecuteShowVideoDownloadCommand( param ) );
                }

                return _showVideoDownloadCommand;
            }
        }

        private void ExecuteShowVideoDownloadCommand( object parameter ) {
            VideoContainer.Visibility = false;
            AdvancedSettings.Visibility = false;
            VideoDownload.Visibility = true;
        }// void

        #endregion commands
    }// class
}// namespace
