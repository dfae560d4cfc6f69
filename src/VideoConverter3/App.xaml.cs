/*
 * Starts the WPF video converter. Main loads the video profiles from a folder under the common
 * application data directory, then picks the UI language, first from saved settings and otherwise
 * from a per-user registry value, and only then creates and runs the App. The constructor sets the
 * default element language from the current culture and hooks dispatcher and app-domain unhandled
 * exceptions, passing each to EMExceptionReporter. OnStartup lets only the first instance continue
 * into the normal startup path, which creates the main window and shows a splash screen.
 */
using System;
using System.IO;
using System.Data;
using System.Windows;
using System.Globalization;
using System.Windows.Threading;
using VideoConverter3.Utils;
using Ralbevel.Exceptions;
using Ralbevel.InstanceManager;
using System.Xml.Serialization;

namespace VideoConverter3
{
    public partial class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {

                // The profile folder depends on the company name, read through reflection from the
                // executing assembly's company attribute.
                System.Reflection.AssemblyCompanyAttribute companyAttr = (System.Reflection.AssemblyCompanyAttribute)(System.Reflection.AssemblyCompanyAttribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyCompanyAttribute)));
                string companyName = companyAttr.Company;

                // For example, this gives CommonApplicationData\<company>\Video Converter
                // 3\Profiles\Video.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), companyName, "Video Converter 3", "Profiles", "Video");

                // Profiles are loaded before the App and its main window exist, so they are ready
                // when the window is built.
                VideoProfileManager.Load(path);

                string language = VideoConverter3.Properties.Settings.Default.Language;

                // A non-empty saved setting takes precedence; the registry is read only when the
                // setting is null or empty.
                if (language != null && language.Length > 0)
                {
                    foreach (var culture in Ralbevel.Localization.TranslationManager.Instance.Languages)
                    {
                        // The match is exact and case-sensitive; with no match the default
                        // language stays, and with several matches the last one wins.
                        if(culture.Name == language)
                            Ralbevel.Localization.TranslationManager.Instance.CurrentLanguage = culture;
                    }
                }
                else
                {
                    try
                    {
                        // A missing key leaves roamingKey null, so GetValue throws and is swallowed,
                        // leaving the default language in place.
                        Microsoft.Win32.RegistryKey roamingKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\SuperEasy Software\Video Converter 3");
                        object savedLanguage = roamingKey.GetValue("Language");
                        roamingKey.Close();
                        if (savedLanguage != null && savedLanguage.ToString().Length > 0)
                        {
                            foreach (var culture in Ralbevel.Localization.TranslationManager.Instance.Languages)
                            {
                                // Unlike the settings path, this comparison ignores case, so a
                                // stored "de-de" matches the culture "de-DE".
                                if (savedLanguage.ToString().ToLower() == culture.Name.ToLower())
                                    Ralbevel.Localization.TranslationManager.Instance.CurrentLanguage = culture;
                            }
                        }
                    }
                    catch { }
                }

                // The App is constructed only after the language has been chosen, so all UI
                // created from here on sees it.
                App app = new App();
                app.InitializeComponent();
                app.Run();
            }
            catch (Exception ex)
            {
                // Any exception escaping profile loading, language selection or Run lands here and
                // is reported, after which Main returns.
                new EMExceptionReporter(ex);
            }
        }

        public App()
        {
            // This makes every element default to the current culture's IETF tag, for example
            // "de-DE", instead of WPF's en-US, so bound numbers and dates format to the culture.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                System.Windows.Markup.XmlLanguage.GetLanguage(
                System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // UI-thread exceptions go to the dispatcher handler, and exceptions on other threads
            // go to the app-domain handler.
            DispatcherUnhandledException += OnApplicationException;
            AppDomain.CurrentDomain.UnhandledException += OnAppDomainException;
        }

        private void OnApplicationException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            new EMExceptionReporter(e.Exception);
            // Marking the exception handled keeps the application running after the report.
            e.Handled = true;
        }

        private void OnAppDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may be any object, so non-Exception values are not reported.
            Exception ex = e.ExceptionObject as Exception;
            if (ex != null)
            {
                new EMExceptionReporter(ex);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            new EMExceptionReporter(e.ExceptionObject as Exception);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The main window is constructed and registered as Current.MainWindow here, but not
            // shown.
            Current.MainWindow = new MainWindow();

            try
            {
                new SuperEasySplash.splashScreen().Show();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// When another copy is already running, base.OnStartup is skipped, so the Startup handler
        /// and its window never run for this copy, and this copy shuts down.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Create application instance manager
            if (!ApplicationInstanceManager.CreateSingleInstance(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, SingleInstanceCallback))
            {
                // Another instance alreay exists, exit
                Shutdown();
                return;
            }

            // Call base implementation of OnStartup
            base.OnStartup(e);
        }

        protected override void OnActivated(EventArgs e)
        {
        }

        private void SingleInstanceCallback(object sender, InstanceCallbackEventArgs args)
        {
        }
    }
}
