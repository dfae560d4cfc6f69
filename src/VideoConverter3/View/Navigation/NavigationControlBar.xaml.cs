/*
 * Shows each bar button only while it lies wholly inside the horizontal ScrollViewer, and rechecks
 * all of them on every scroll change. The arrow buttons scroll by 105 units, which raises that
 * change. Hiding a button also closes its popup through the button's own visibility handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VideoConverter3.View.Navigation{
	/// <summary>
	/// Логика взаимодействия для NavigationControlBar.xaml
	/// </summary>
	public partial class NavigationControlBar : UserControl{
        public NavigationControlBar () {
            InitializeComponent();
        }

        private void scrollViewer_ScrollChanged( object sender, ScrollChangedEventArgs e ) {
            CalculateVisibilityElements();
        }

        // Transform with scrollViewer
        private void CalculateVisibilityElements() {
            // Expects an ItemsControl whose item template holds an element named navigationButton.
            ItemsControl panel = ( ItemsControl )scrollViewer.Content;
            foreach( var item in panel.Items ) {
                ContentPresenter container = ( ContentPresenter )panel.ItemContainerGenerator.ContainerFromItem( item );
                NavigationButton navigationButton = container.ContentTemplate.FindName("navigationButton", container) as NavigationButton;

                GeneralTransform transformToAncestor = navigationButton.TransformToAncestor( scrollViewer );
                // Maps the button's rectangle into viewer coordinates.
                Rect newBoundsButton = transformToAncestor.TransformBounds( new Rect( new System.Windows.Point( 0.0, 0.0 ), navigationButton.RenderSize ));
                Rect newBoundsViewer = new Rect( new System.Windows.Point( 0.0, 0.0 ), scrollViewer.RenderSize );
                // With a viewer 500 wide, a button at X 50 and 100 wide ends at 150, so it is
                // shown; at X 450 it ends at 550 and is hidden.
                if( newBoundsButton.X + newBoundsButton.Width <= newBoundsViewer.X + newBoundsViewer.Width &&
                    newBoundsButton.X >= 0.0 ) {
                    // Only a visible button starting left of 105 gets its left separator: X 50
                    // shows it, X 200 hides it.
                    if( newBoundsButton.X >= 0.0 && newBoundsButton.X < 105 ) {
                        navigationButton.seperatorLeft.Visibility = Visibility.Visible;
                    } else {
                        navigationButton.seperatorLeft.Visibility = Visibility.Hidden;
                    }

                    navigationButton.Visibility = Visibility.Visible;
                } else {
                    navigationButton.Visibility = Visibility.Hidden;
                }
            }
        }

        private void buttonScrollLeft_Click( object sender, RoutedEventArgs e ) {
            // Each click moves one 105-unit step, and the ScrollChanged it raises reruns the
            // visibility pass.
            scrollViewer.ScrollToHorizontalOffset( scrollViewer.HorizontalOffset - 105 );
        }

        private void buttonScrollRight_Click( object sender, RoutedEventArgs e ) {
            scrollViewer.ScrollToHorizontalOffset( scrollViewer.HorizontalOffset + 105 );
        }
    }
}
