/*
 * Opens a popup holding a NavigationSub page, bound to the button view model's NavigationSub, when
 * the pointer enters the button in an active window. The static currentPopup is shared by every
 * button. Hovering the button whose sub-model is already shown only makes that page visible, while
 * hovering another button closes the tracked popup first. Each new popup hooks window and button
 * events, and its Closed handler removes them all.
 */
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
        /// Shared by all NavigationButton instances. It holds the popup last opened by any button,
        /// or null once a switch, click or hide closes it.
        /// </summary>
        static public System.Windows.Controls.Primitives.Popup currentPopup = null;

        public NavigationButton() {
            InitializeComponent();
        }

        private void Button_MouseEnter( object sender, MouseEventArgs e ) {
            var wnd = Window.GetWindow( this ); // Current active window
            // Hovering over an inactive window opens nothing.
            if( !wnd.IsActive ) {
                return;
            }

            ViewModelNavigationButton vm = ( ViewModelNavigationButton )this.DataContext;

            // Built before the tracker check, so it is dropped when the same sub-model is already
            // showing.
            NavigationSub page = new NavigationSub();

            page.DataContext = vm.NavigationSub;

            if( currentPopup != null ) {
                NavigationSub nsub = ( NavigationSub )currentPopup.Child;
                ViewModelNavigationSub vmsub = ( ViewModelNavigationSub )nsub.DataContext;
                // Compared by reference: the same sub-model means this button's popup is already
                // open, so only a hidden page is shown again.
                if( vmsub == vm.NavigationSub ) {
                    if( nsub.Visibility == Visibility.Hidden ) {
                        nsub.Visibility = Visibility.Visible;
                    }
                    return;
                } else {
                    // Setting IsOpen to false raises Closed on the old popup, which unsubscribes
                    // its handlers.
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
            // StaysOpen true stops the popup closing on its own at outside clicks, so closing is
            // left to the handlers below.
            popup.StaysOpen = true;

            // Problem occurs when minimizing window
            System.EventHandler locationChanged = ( sender1, args1 ) => {
                // Nudging each offset by 1 and back makes the popup recompute its position so it
                // follows its target; offset 0 goes to 1, then back to 0.
                var horiOffset = popup.HorizontalOffset;
                popup.HorizontalOffset = horiOffset + 1;
                popup.HorizontalOffset = horiOffset;

                var vertOffset = popup.VerticalOffset;
                popup.VerticalOffset = vertOffset + 1;
                popup.VerticalOffset = vertOffset;
            };
            wnd.LocationChanged += locationChanged;

            // This fires when window is resized.
            SizeChangedEventHandler sizeChanged = ( sender2, args2 ) => {
                // Same nudge as for moves, so the popup is re-placed after a resize.
                var horiOffset = popup.HorizontalOffset;
                popup.HorizontalOffset = horiOffset + 1;
                popup.HorizontalOffset = horiOffset;

                var vertOffset = popup.VerticalOffset;
                popup.VerticalOffset = vertOffset + 1;
                popup.VerticalOffset = vertOffset;
            };
            wnd.SizeChanged += sizeChanged;

            RoutedEventHandler lostFocus = ( sender3, args3 ) => {
                // Checks against the vm captured when this popup was made: the tracked popup stays
                // if it shows that sub-model, otherwise it is closed.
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
            wnd.LostFocus += lostFocus;

            // The bar hides buttons scrolled partly out of view, and this closes the popup with
            // its button. The shared tracker is cleared only while it holds this popup.
            DependencyPropertyChangedEventHandler isVisibleChanged = ( obj, args ) => {
                popup.IsOpen = false;
                popup.StaysOpen = false;
                if( currentPopup == popup ) {
                    currentPopup = null;
                }
            };
            this.IsVisibleChanged += isVisibleChanged;

            // Clears the shared tracker whatever it holds, unlike the visibility handler above.
            MouseButtonEventHandler previewMouseDown = ( obj, args ) => {
                // When we click on the window, on any cordinates current popup should get closed
                popup.IsOpen = false;
                popup.StaysOpen = false;
                currentPopup = null;
            };
            wnd.PreviewMouseDown += previewMouseDown;

            // A closed popup is never shown again, so its handlers go with it.
            popup.Closed += ( obj, args ) => {
                // These removals keep the window from holding closures for every popup ever
                // opened.
                wnd.LocationChanged -= locationChanged;
                wnd.SizeChanged -= sizeChanged;
                wnd.LostFocus -= lostFocus;
                this.IsVisibleChanged -= isVisibleChanged;
                wnd.PreviewMouseDown -= previewMouseDown;
            };
        }
    }
}
