using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using VideoConverter3.ViewModel.Navigation;

namespace VideoConverter3.View.Navigation {
    /// <summary>
    /// Логика взаимодействия для NavigationButton.xaml
    /// </summary>
    public partial class NavigationButton : UserControl {

        /// <summary>
        /// Shared by every button, so at most one submenu popup is tracked at a time. It is null
        /// when none is open.
        /// </summary>
        static public System.Windows.Controls.Primitives.Popup currentPopup = null;

        public NavigationButton() {
            InitializeComponent();
        }

        private void Button_MouseEnter( object sender, MouseEventArgs e ) {
            var wnd = Window.GetWindow( this ); // Current active window
            // Hovering in an inactive window opens nothing.
            if( !wnd.IsActive ) {
                return;
            }

            ViewModelNavigationButton vm = ( ViewModelNavigationButton )this.DataContext;

            NavigationSub page = new NavigationSub();

            ViewModelNavigationSub navigationSub = vm.NavigationSub;
            page.DataContext = navigationSub;

            if( currentPopup != null ) {
                NavigationSub nsub = ( NavigationSub )currentPopup.Child;
                ViewModelNavigationSub vmsub = ( ViewModelNavigationSub )nsub.DataContext;
                // Hovering the button that owns the open submenu only re-shows its content, so no
                // second popup is created for it.
                if( vmsub == vm.NavigationSub ) {
                    if( nsub.Visibility == Visibility.Hidden ) {
                        nsub.Visibility = Visibility.Visible;
                    }
                    return;
                } else {
                    // Another button's popup is closed before this one takes its place.
                    currentPopup.IsOpen = false;
                    currentPopup.StaysOpen = false;
                    currentPopup = null;
                }
            }

            System.Windows.Controls.Primitives.Popup popup = new System.Windows.Controls.Primitives.Popup();
            currentPopup = popup;
            popup.AllowsTransparency = true;
            popup.PlacementTarget = this.mainGrid;
            popup.Child = page;
            popup.IsOpen = true;
            // StaysOpen keeps the popup from closing on outside clicks by itself. The handlers
            // below close it and set StaysOpen back to false.
            popup.StaysOpen = true;

            // Problem occurs when minimizing window
            wnd.LocationChanged += ( sender1, args1 ) => {
                // Moving the offset by one and back, e.g. 0 to 1 to 0, makes the popup recompute
                // its position so it follows the window. The net offset is unchanged.
                var horiOffset = popup.HorizontalOffset;
                popup.HorizontalOffset = horiOffset + 1;
                popup.HorizontalOffset = horiOffset;

                var vertOffset = popup.VerticalOffset;
                popup.VerticalOffset = vertOffset + 1;
                popup.VerticalOffset = vertOffset;
            };

            // This fires when window is resized.
            wnd.SizeChanged += ( sender2, args2 ) => {
                var horiOffset = popup.HorizontalOffset;
                popup.HorizontalOffset = horiOffset + 1;
                popup.HorizontalOffset = horiOffset;

                var vertOffset = popup.VerticalOffset;
                popup.VerticalOffset = vertOffset + 1;
                popup.VerticalOffset = vertOffset;
            };

            wnd.LostFocus += ( sender3, args3 ) => {
                if( currentPopup != null ) {
                    NavigationSub nsub = ( NavigationSub )currentPopup.Child;
                    ViewModelNavigationSub vmsub = ( ViewModelNavigationSub )nsub.DataContext;
                    if( vmsub == vm.NavigationSub ) {
                        if( nsub.Visibility == Visibility.Hidden ) {
                            nsub.Visibility = Visibility.Visible;
                        }
                        return;
                    } else {
                        currentPopup.IsOpen = false;
                        currentPopup.StaysOpen = false;
                        currentPopup = null;
                    }
                }
            };

            // The bar hides buttons scrolled partly out of view, and this closes the popup with
            // its button.
            this.IsVisibleChanged += ( obj, args ) => {
                popup.IsOpen = false;
                popup.StaysOpen = false;
                currentPopup = null;
            };

            // The preview event reaches the window before the clicked element, so every click
            // closes the popup.
            wnd.PreviewMouseDown += ( obj, args ) => {
                // When we click on the window, on any cordinates current popup should get closed
                popup.IsOpen = false;
                popup.StaysOpen = false;
                currentPopup = null;
            };
        }
    }
}
