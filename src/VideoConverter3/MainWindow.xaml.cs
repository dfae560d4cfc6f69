/*
 * Code-behind for the main window. It restores and saves the window bounds, state, language and
 * profile through application settings, maps keys to commands on the main view model, and scales
 * the layout to the screen's DPI and size when the window loads. The constructor restores a saved
 * size and sets sizeRestored, which Window_Loaded checks before sizing the window to its computed
 * minimum. The thread cultures come from TranslationManager, which App.Main has set beforehand.
 * Window_Closing writes every value back and persists them with a single Save.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.ComponentModel;
using Ralbevel.Localization;
using System.Threading;
using System.IO;

namespace VideoConverter3
{
    public partial class MainWindow : Window
    {
        // Set when the constructor restores the saved size, which Window_Loaded then keeps.
        private bool sizeRestored;

        public MainWindow()
        {
            InitializeComponent();

            if (Properties.Settings.Default.RememberWindowSizePosition)
            {
                // An empty rect leaves the window where the XAML places it; otherwise all four
                // saved bounds are applied.
                if (Properties.Settings.Default.Location != System.Windows.Rect.Empty)
                {
                    this.Left = Properties.Settings.Default.Location.Left;
                    this.Top = Properties.Settings.Default.Location.Top;
                    this.Width = Properties.Settings.Default.Location.Width;
                    this.Height = Properties.Settings.Default.Location.Height;
                    sizeRestored = true;
                }
            
                // Only a saved Maximized state is restored; Normal or Minimized leave the XAML's
                // state, and the window ends with no border style.
                if (Properties.Settings.Default.WindowState == WindowState.Maximized)
                {
                    this.WindowStyle = WindowStyle.SingleBorderWindow;
                    this.WindowState = Properties.Settings.Default.WindowState;
                    this.WindowStyle = WindowStyle.None;
                }
            }

            // Both the formatting culture and the UI culture of the UI thread follow the chosen
            // language, so numbers, dates and resources match it.
            Thread.CurrentThread.CurrentCulture = TranslationManager.Instance.CurrentLanguage;
            Thread.CurrentThread.CurrentUICulture = TranslationManager.Instance.CurrentLanguage;
 
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (Properties.Settings.Default.RememberWindowSizePosition)
            {
                // RestoreBounds holds the normal-state bounds even while maximized or minimized,
                // so the next start reopens at the un-maximized size.
                Properties.Settings.Default.Location = RestoreBounds;

                // Top and ActualHeight are the live values, compared against the restore bounds
                // just stored.
                double top = Top;
                double height = this.ActualHeight;

                // When both match, RestoreBounds is saved unchanged.
                if (top == Properties.Settings.Default.Location.Top && height == Properties.Settings.Default.Location.Height)
                {
                }
                else if (!Properties.Settings.Default.Location.IsEmpty)
                {
                    // X and Width come from the restore bounds and Top and Height from the live
                    // window, e.g. bounds (100,50,1200,900) with Top 80 and ActualHeight 880 save
                    // (100,80,1200,880).
                    Rect rect = new Rect(Properties.Settings.Default.Location.X, top, Properties.Settings.Default.Location.Width, height);
                    Properties.Settings.Default.Location = rect;
                }
                
                // Any state is saved, but at the next start the constructor acts only on
                // Maximized.
                Properties.Settings.Default.WindowState = WindowState;
            }

            // Language and profile are saved whether or not size and position are remembered.
            Properties.Settings.Default.Language = TranslationManager.Instance.CurrentLanguage.Name;

            // This requires a current profile; a null CurrentProfile would throw before Save runs.
            Properties.Settings.Default.Profile = VideoProfileManager.CurrentProfile.Name;

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Each call with true attaches a new default BlurEffect, and false removes any effect on
        /// the window.
        /// </summary>
        public void SetBlurEffect(bool blur)
        {
            if (blur)
            {
                this.Effect = new BlurEffect();
            }
            else
            {
                this.Effect = null;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // "help" is resolved against the current working directory, not the executable's
                // folder.
                if (Directory.Exists("help"))
                {
                    var arrFile = Directory.GetFiles("help");
                    if (arrFile != null)
                    {
                        string strHelpFile = null;
                        {
                            var culture = TranslationManager.Instance.CurrentLanguage;
                            try
                            {
                                // This takes the first file name ending in the culture name plus
                                // ".chm", e.g. "…de-DE.chm"; with no match, First throws and the
                                // catch leaves strHelpFile null.
                                strHelpFile = arrFile.Where(p => p.EndsWith(culture.Name + ".chm")).ToList().First();
                            }
                            catch { }
                        }
                        if (strHelpFile == null)
                        {
                            try
                            {
                                // The fallback is the file ending in "en-EN.chm"; if it is missing
                                // too, F1 does nothing.
                                strHelpFile = arrFile.Where(p => p.EndsWith("en-EN.chm")).ToList().First();
                            }
                            catch { }
                        }
                        if (strHelpFile != null)
                        {
                            // Opens the CHM through Windows Forms help with no parent control.
                            System.Windows.Forms.Help.ShowHelp(null, strHelpFile);
                        }
                    }

                }
            }
            else if (e.Key == Key.Escape)
            {
                // Escape returns to the video container only from the download or advanced
                // settings view.
                if (ViewModel.ViewModelMain.VMMain.VideoDownload.Visibility || ViewModel.ViewModelMain.VMMain.AdvancedSettings.Visibility)
                    ViewModel.ViewModelMain.VMMain.ShowVideoContainer();
            }
            else if (e.Key == Key.Return)
            {
                // Return depends on the visible view: in the video container it starts or aborts a
                // conversion, and in the download view it runs the URL check without consulting
                // CanExecute.
                if (ViewModel.ViewModelMain.VMMain.VideoContainer.Visibility)
                {
                    // Starting a conversion wins; abort is tried when a conversion is running or
                    // convert cannot execute.
                    if (!ViewModel.ViewModelMain.VMMain.ConvertBar.IsConverting && ViewModel.ViewModelMain.VMMain.ConvertBar.ConvertCommand.CanExecute(null))
                    {
                        ViewModel.ViewModelMain.VMMain.ConvertBar.ConvertCommand.Execute(null);
                    }
                    else if (ViewModel.ViewModelMain.VMMain.ConvertBar.AbortCommand.CanExecute(null))
                    {
                        ViewModel.ViewModelMain.VMMain.ConvertBar.AbortCommand.Execute(null);
                    }
                }
                else if (ViewModel.ViewModelMain.VMMain.VideoDownload.Visibility)
                {
                    ViewModel.ViewModelMain.VMMain.VideoDownload.CheckUrlCommand.Execute(null);
                }
            }
            else if ((e.Key == Key.S || e.Key == Key.A) && (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.LeftCtrl)))
            {
                // Only the left Alt or Ctrl counts, and S and A apply the same convert-or-abort
                // rule as Return, whatever view is visible.
                if (!ViewModel.ViewModelMain.VMMain.ConvertBar.IsConverting && ViewModel.ViewModelMain.VMMain.ConvertBar.ConvertCommand.CanExecute(null))
                {
                    ViewModel.ViewModelMain.VMMain.ConvertBar.ConvertCommand.Execute(null);
                }
                else if (ViewModel.ViewModelMain.VMMain.ConvertBar.AbortCommand.CanExecute(null))
                {
                    ViewModel.ViewModelMain.VMMain.ConvertBar.AbortCommand.Execute(null);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The DPI comes from the window's presentation source, which is available once the
            // window has loaded; M11 is 1.0 at 96 DPI, so 1.25 gives 120.
            PresentationSource ps = PresentationSource.FromVisual(Application.Current.MainWindow);
            System.Windows.Media.Matrix matrix = ps.CompositionTarget.TransformToDevice;
            double dpiScaleX = matrix.M11;

            double dpix = dpiScaleX * 96;

            // These sizes are in device-independent units, so they shrink as DPI rises: 1920x1080
            // at 125 % reads as 1536x864.
            double primaryScreenWidth = SystemParameters.PrimaryScreenWidth;
            double primaryScreenHeight = SystemParameters.PrimaryScreenHeight;

            // Autoupdate
            ViewModel.ViewModelMain.VMMain.AutoUpdate();

            // A DPI between the four listed gets the factor of the next lower one, e.g. 168 DPI
            // (175 %) that of 144.
            double scaleToDpi = 0;
            if (dpix >= 192)
            {
                scaleToDpi = 0.7;
            }
            else if (dpix >= 144)
            {
                scaleToDpi = 0.8;
            }
            else if (dpix >= 120)
            {
                scaleToDpi = 0.9;
            }
            else
            {
                scaleToDpi = 1;
            }

            // 1680x1050x120
            if ((primaryScreenHeight * primaryScreenWidth) >= 1764000)
            {
                // The final scale is the screen-area factor times the DPI factor, applied equally
                // to both axes so the aspect ratio is kept.
                Scale.ScaleX = 1f * scaleToDpi;
                Scale.ScaleY = 1f * scaleToDpi;
            }
            // 1400x1050
            else if ((primaryScreenHeight * primaryScreenWidth) >= 1470000)
            {
                Scale.ScaleX = 0.95 * scaleToDpi;
                Scale.ScaleY = 0.95 * scaleToDpi;
            }
            // 1440x900
            else if ((primaryScreenHeight * primaryScreenWidth) >= 1296000)
            {
                // For example, 1536x864 is 1,327,104, which falls in this band, and at 120 DPI
                // that gives 0.9 × 0.9 = 0.81.
                Scale.ScaleX = 0.9 * scaleToDpi;
                Scale.ScaleY = 0.9 * scaleToDpi;
            }
            // 1280x816
            else if ((primaryScreenHeight * primaryScreenWidth) >= 1044480)
            {
                Scale.ScaleX = 0.85 * scaleToDpi;
                Scale.ScaleY = 0.85 * scaleToDpi;
            }
            // 1024x768
            else if ((primaryScreenHeight * primaryScreenWidth) >= 700000)
            {
                // For example, a 1024x768 screen at 96 DPI is 786,432 and gets 0.8 × 1 = 0.8.
                Scale.ScaleX = 0.8 * scaleToDpi;
                Scale.ScaleY = 0.8 * scaleToDpi;
            }
            // 800x600
            else if ((primaryScreenHeight * primaryScreenWidth) < 700000)
            {
                // For example, an 800x600 screen is 480,000, which lands here and gets 0.75 at 96
                // DPI.
                Scale.ScaleX = 0.75f * scaleToDpi;
                Scale.ScaleY = 0.75f * scaleToDpi;
            }

            if (primaryScreenWidth > 1200)
            {
                // The fixed size is the minimum, so the window cannot be shrunk below it.
                MinWidth = 1000;
            }
            else
            {
                // The minimum width is the screen width less 200, e.g. 1024 gives 824.
                MinWidth = primaryScreenWidth - 200;
            }
            if (primaryScreenHeight > 1000)
            {
                MinHeight = 900;
            }
            else
            {
                // The minimum height is the screen height less 100, e.g. 768 gives 668.
                MinHeight = primaryScreenHeight - 100;
            }
            // A size restored in the constructor is kept; otherwise the window opens at its minimum.
            if (!sizeRestored)
            {
                this.Width = MinWidth;
                this.Height = MinHeight;
            }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
        }

    }
}
