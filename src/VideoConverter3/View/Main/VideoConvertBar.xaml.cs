using System.Windows.Controls;

namespace VideoConverter3.View.Main {
    /// <summary>
    /// Convert and Abort with the overall progress, and the buttons to the advanced settings and
    /// the download view.
    /// </summary>
    public partial class VideoConvertBar : UserControl {

        public VideoConvertBar() {
            InitializeComponent();
        }
    }// class
}// namespace
