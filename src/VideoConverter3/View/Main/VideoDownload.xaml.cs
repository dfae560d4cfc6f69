using System.Windows.Controls;

namespace VideoConverter3.View.Main {
    /// <summary>
    /// Adds a video from a web address.
    /// </summary>
    public partial class VideoDownload : UserControl {

        public VideoDownload() {
            InitializeComponent();
        }
    }// class
}// namespace
