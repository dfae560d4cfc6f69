using System;
using System.Windows;
using System.Windows.Threading;

namespace SuperEasySplash
{
    /// <summary>
    /// Shown at start while the main window is built. It closes itself after a short moment and
    /// then shows the application's main window, which nothing else shows.
    /// </summary>
    public partial class splashScreen : Window
    {
        private DispatcherTimer timer = new DispatcherTimer();

        public splashScreen()
        {
            InitializeComponent();

            timer.Interval = TimeSpan.FromSeconds(2);
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                Close();
            };
            timer.Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Application.Current.MainWindow.Show();
        }
    }
}
