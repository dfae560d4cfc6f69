using System.Windows;
using System.Windows.Controls;

namespace VideoConverter3.View.Navigation {
    /// <summary>
    /// The submenu of a navigation button: the profiles of its category, one chosen by a click.
    /// </summary>
    public partial class NavigationSub : UserControl {

        public NavigationSub() {
            InitializeComponent();
        }

        private void Button_Click( object sender, RoutedEventArgs e ) {
            // The popup is a window of its own, so the main window's PreviewMouseDown, which closes
            // it on other clicks, does not see this one. The button's command chooses the profile.
            NavigationButton.currentPopup.IsOpen = false;
            NavigationButton.currentPopup.StaysOpen = false;
            NavigationButton.currentPopup = null;
        }
    }
}
