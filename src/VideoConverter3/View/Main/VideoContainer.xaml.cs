using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using VideoConverter3.ViewModel;

namespace VideoConverter3.View.Main {
    /// <summary>
    /// The video list, with the save folder below it. Files and DVD folders are added by dropping
    /// them onto it.
    /// </summary>
    public partial class VideoContainer : UserControl {

        public VideoContainer() {
            InitializeComponent();
        }

        /// <summary>
        /// Dropped files go to the convert bar, which keeps those of the known video types; dropped
        /// folders are read as DVDs.
        /// </summary>
        private void UserControl_Drop( object sender, DragEventArgs e ) {
            if( e.Data.GetDataPresent( DataFormats.FileDrop ) ) {
                string[] paths = (string[])e.Data.GetData( DataFormats.FileDrop );

                StringCollection files = new StringCollection();
                IList<string> dvds = new List<string>();
                foreach( string path in paths ) {
                    if( Directory.Exists( path ) ) {
                        dvds.Add( path );
                    }
                    else {
                        files.Add( path );
                    }
                }

                ViewModelMain.VMMain.ConvertBar.AddFileOnDrop( files );
                VideoConverter3.Utils.FileUt.Instance.ParseDVDs( dvds );
            }
        }// void
    }// class
}// namespace
