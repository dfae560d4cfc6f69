using System.Windows.Controls;

namespace VideoConverter3.View.Utils {
    /// <summary>
    /// The choices of the current profile, the quality option and the program language.
    /// </summary>
    public partial class AdvancedSettings : UserControl {

        public AdvancedSettings() {
            InitializeComponent();
        }
    }// class
}// namespace
