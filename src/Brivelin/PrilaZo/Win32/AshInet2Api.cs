/*
 * Wraps a native DLL through P/Invoke and offers static helpers that a WPF application uses to
 * configure it, run its startup checks, query registration state and build context menus from
 * items the DLL supplies. Initialize has to run first. It stores the parent window handle and
 * language in static fields and pushes folder, product, version, registry and registration
 * settings into the DLL. The native calls that open UI all receive that stored handle. Menu
 * builders ask the DLL for item count, IDs, texts and image paths, and free each returned native
 * string after copying it. Every non-separator item is wired to one shared click handler, which
 * sends the item's ID back to the DLL. Whenever the DLL answers CloseApp or RestartApplication,
 * the helpers close the WPF main window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Windows.Interop;


namespace Brivelin.PrilaZo.Win32
{
    /// <summary>
    /// Summary description for AshInet2Api.
    /// </summary>
    public sealed class AshInet2Api
    {
        /// <summary>
        /// Library name shared by every DllImport below. If the DLL cannot be loaded, the first
        /// call throws DllNotFoundException; the wrappers with try blocks show that as a message
        /// box, and the others let it propagate.
        /// </summary>
        private const String AINET_FILE_NAME = "supereasy_inet2.dll";
        /// <summary>
        /// Set by Initialize and passed to StartAllChecks, ShowBuyAndActivate and ProcessMenuItem
        /// as the parent window. It stays IntPtr.Zero until Initialize runs.
        /// </summary>
        private static IntPtr mainWnd = IntPtr.Zero;
        /// <summary>
        /// Last language passed to Initialize or SetLanguage.
        /// </summary>
        private static String mainLang = "";
        /// <summary>
        /// Computed on the first Initialize and reused by later Initialize calls and by
        /// GetProductDisplayVersion. It stays empty until Initialize has run.
        /// </summary>
        private static String productVersion = "";
        
        /// <summary>
        /// Predefined Windows registry root handle values. They are passed as pointer-sized
        /// unsigned values so the native side receives them as HKEY handles.
        /// </summary>
        private static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002);
        private static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001);

        /// <summary>
        /// Interface version handed to ainet_Init.
        /// </summary>
        private const Int32 AINET_API_VERSION = 2;
        private const Int32 AINET_FALSE = 0;
        /// <summary>
        /// ainet_RegistrationManagerIsFullVersion is compared against this value, and it is passed
        /// as the activate flag to ainet_SetOption.
        /// </summary>
        private const Int32 AINET_TRUE = 1;
        private const Int32 AINET_OP_USE_SETTINGS_DIALOG = 1;	// args != NULL

        /// <summary>
        /// Status codes returned by the native calls. Members count up from zero in declaration
        /// order, so inserting or reordering members changes which native value each name matches.
        /// </summary>
        public enum AinetResult : int
        {
            Ok,						// everything went fine
            CloseApp,					// the application must be closed but the user maybe already saved the project when the ash_inet was called (e.g. do nothing if the project has already been saved, do not offer any save-dialog)
            NothingToDo,					// only a reply to PostCheck::InstallStartAutoUpdate which means nothing must be done ( with InstallStartAutoUpdate nothing is done, just the above value is returned)
            Error,						// something bad happened
            Aborted,					// the user cancelled some message box
            InvalidConfiguration,				// the parameters passed to AINET_Init and various _Set* methods are incorrect and verification of the inet_*.txt files failed; an error window was displayed
            NoLangPack,					// no language pack could be found (user install or root)
            RestartApplication,				// restart the application but the project has been saved already (because of language change) (e.g. do nothing if the project has already been saved, do not offer any save-dialog)
            True,						// extended for boolean operations
            False,						// extended for boolean operations
        };

        /// <summary>
        /// Selects which native menu the item-query functions read. The values are 0, 1 and 2 in
        /// declaration order.
        /// </summary>
        public enum AinetMenuType : int
        {
            Settings,
            MyPelmerel,
            Help
        }

        /// <summary>
        /// Per-item identifiers returned by ainet_GetMenuItemsID. The menu builders treat 0 as a
        /// separator; any other value is stored in CommandParameter and sent back by Menu_Click.
        /// </summary>
        public enum AinetMenuID : int
        {
            Seperator = 0,
            SettingsServiceChannel = 1,
            InetBuy = 2,
            InetTellAFriend = 3,
            InetMyPelmerel = 4,
            TodaysOffers = 5,
            Newsletter = 6,
            PelmerelHomepage = 7,
            PelmerelProducts = 8,
            PelmerelSupport = 9,
            PelmerelOnlineUpgrades = 10,
            PelmerelOnlineUpdates = 11,
            InetRegister = 12
        }

        /// <summary>
        /// Private so no instances can be created from outside; all members are static.
        /// </summary>
        private AshInet2Api()
        {
        }

        /// <summary>
        /// Releases the native library state through ainet_Destroy when an instance is finalized.
        /// </summary>
        ~AshInet2Api()
        {
            AshInet2Api.ainet_Destroy();
        }

        /// <summary>
        /// Configuration runs in a fixed order: ainet_Init first, then base folder, product ID,
        /// version, name and language, then registry locations and the settings-dialog option, and
        /// registration-manager setup last. Only a thrown exception makes it return false, after
        /// its message has been shown; the integer results of ainet_Init and
        /// ainet_InitRegistrationManager are not inspected.
        /// </summary>
        public static bool Initialize(IntPtr ParentWnd, String ProductLang)
        {
            mainWnd = ParentWnd;
            mainLang = ProductLang;
            try
            {
                AshInet2Api.ainet_Init(AINET_API_VERSION);
                // The directory of the executable that started the process, taken from the
                // WinForms Application class.
                AshInet2Api.ainet_SetBaseFolder(System.Windows.Forms.Application.StartupPath);
                AshInet2Api.ainet_SetProductID("PRODUCT_ID_PLACEHOLDER");

                // The version is derived only once per process; later Initialize calls reuse the
                // cached string.
                if (String.IsNullOrEmpty(productVersion))
                {
                    Version version = Assembly.GetExecutingAssembly().GetName().Version;
                    // Build is read as a year and Revision as month*100+day. For example, Revision
                    // 315 gives month 3, day 15. A Revision such as 1340 gives month 13, so the
                    // DateTime constructor throws and Initialize returns false.
                    DateTime vDat = new DateTime(version.Build, (version.Revision / 100), (version.Revision % 100));
                    // The third version part is the last digit of Build times 1000 plus the day of
                    // the year. For example, Build 2011 with Revision 315 gives day 74 (31+28+15),
                    // so the result is 1*1000+74 = 1074 and the string is "Major.Minor.1074".
                    int vRevYear = (version.Build % 10) * 1000 + vDat.DayOfYear;
                    productVersion = String.Format("{0}.{1}.{2}", version.Major, version.Minor, vRevYear);
                }

                AshInet2Api.ainet_SetProductVersion(productVersion);
                AshInet2Api.ainet_SetProductName("SuperEasy Video Converter 3");
                AshInet2Api.ainet_SetProductLang(ProductLang);
                // The machine, user and system keys all use the same subkey path. The machine key
                // is rooted at HKEY_LOCAL_MACHINE, and the user and system keys at
                // HKEY_CURRENT_USER.
                AshInet2Api.ainet_SetRegistryKey(HKEY_LOCAL_MACHINE, String.Format(@"{0}\{1}\{2}\ash_inet", @"Software", @"SuperEasy Software", @"Video Converter 3"));
                AshInet2Api.ainet_SetUserRegistryKey(HKEY_CURRENT_USER, String.Format(@"{0}\{1}\{2}\ash_inet", @"Software", @"SuperEasy Software", @"Video Converter 3"));
                AshInet2Api.ainet_SetOption(AINET_OP_USE_SETTINGS_DIALOG, AINET_TRUE);
                AshInet2Api.ainet_SetRegisterRegistryKey(HKEY_CURRENT_USER, @"Software\Microsoft");
                AshInet2Api.ainet_SetSystemRegistryKey(HKEY_CURRENT_USER, String.Format(@"{0}\{1}\{2}\ash_inet", @"Software", @"SuperEasy Software", @"Video Converter 3"));
                // Runs after all registry locations have been set.
                AshInet2Api.ainet_InitRegistrationManager("REGISTRATION_SECRET_PLACEHOLDER", "A", "SVC3", "WarpController", "EncryptionModulatorModule", "ReplicatorService");

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        // START AshInet2 api calls ################################################
        public static bool StartAllChecks()
        {
            // Returns false both when the main window was closed and when an exception occurred,
            // so a caller cannot tell the two apart. True means the application may continue.
            try
            {
                // ainet_StartAllChecks is already declared to return AinetResult, so this cast
                // changes nothing.
                AinetResult res = (AinetResult)AshInet2Api.ainet_StartAllChecks(mainWnd);
                if (res == AinetResult.CloseApp)
                {
                    // If Application.Current or its MainWindow is null, this throws
                    // NullReferenceException; the catch below reports it and still returns false.
                    System.Windows.Application.Current.MainWindow.Close();
                    return false;
                }

                // Handled the same way as CloseApp: the window is only closed, and nothing here
                // starts a new process.
                if (res == AinetResult.RestartApplication)
                {
                    System.Windows.Application.Current.MainWindow.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same result handling as StartAllChecks but returns nothing; failures are only
        /// shown in a message box.
        /// </summary>
        public static void ShowBuyAndActivate()
        {
            try
            {
                AinetResult res = (AinetResult)AshInet2Api.ainet_ShowBuyAndActivate(mainWnd);
                if (res == AinetResult.CloseApp)
                {
                    System.Windows.Application.Current.MainWindow.Close();
                }

                if (res == AinetResult.RestartApplication)
                {
                    System.Windows.Application.Current.MainWindow.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// mainLang is updated before the native call, so it holds the new value even when that
        /// call throws.
        /// </summary>
        public static Boolean SetLanguage(String ProductLang)
        {
            mainLang = ProductLang;
            try
            {
                AshInet2Api.ainet_SetProductLang(ProductLang);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shared Click handler for every item created by the menu builders. It has no try block,
        /// so a failing native call or an unexpected sender propagates into WPF event routing.
        /// </summary>
        private static void Menu_Click(Object sender, RoutedEventArgs e)
        {
            MenuItem item = e.Source as MenuItem;
            // CommandParameter holds a boxed AinetMenuID. The CLR allows a boxed enum to be
            // unboxed to its underlying Int32.
            Int32 nCmd = (Int32)item.CommandParameter;

            // ainet_ProcessMenuItem is declared to return AinetMenuID. Both enums are int-based,
            // so the raw value is reinterpreted as AinetResult.
            AinetResult res = (AinetResult)AshInet2Api.ainet_ProcessMenuItem(mainWnd, nCmd);

            if (res == AinetResult.CloseApp)
            {
                System.Windows.Application.Current.MainWindow.Close();
            }

            if (res == AinetResult.RestartApplication)
            {
                System.Windows.Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// ExactSpelling stops the marshaller from probing A/W-suffixed names, so each EntryPoint
        /// must match an export exactly. With no CallingConvention given, the platform default
        /// applies.
        /// </summary>
        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_Init", ExactSpelling = true)]
        public static extern Int32 ainet_Init(Int32 nVersion);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetOption", ExactSpelling = true)]
        public static extern void ainet_SetOption(Int32 nOption, Int32 bActivate);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetBaseFolder", ExactSpelling = true)]
        public static extern void ainet_SetBaseFolder([MarshalAs(UnmanagedType.LPWStr)] String sBaseFolder);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetProductID", ExactSpelling = true)]
        public static extern void ainet_SetProductID([MarshalAs(UnmanagedType.LPWStr)] String sProduct);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetProductVersion", ExactSpelling = true)]
        public static extern void ainet_SetProductVersion([MarshalAs(UnmanagedType.LPWStr)] String sVersion);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetProductName", ExactSpelling = true)]
        public static extern void ainet_SetProductName([MarshalAs(UnmanagedType.LPWStr)] String sName);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetProductLang", ExactSpelling = true)]
        public static extern void ainet_SetProductLang([MarshalAs(UnmanagedType.LPWStr)] String sLang);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_StartAllChecks", ExactSpelling = true)]
        public static extern AinetResult ainet_StartAllChecks(IntPtr hParentWnd);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetRegistryKey", ExactSpelling = true)]
        public static extern void ainet_SetRegistryKey(UIntPtr hBaseKey, [MarshalAs(UnmanagedType.LPWStr)] String sKey);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetUserRegistryKey", ExactSpelling = true)]
        public static extern void ainet_SetUserRegistryKey(UIntPtr hBaseKey, [MarshalAs(UnmanagedType.LPWStr)] String sKey);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_Shutdown", ExactSpelling = true)]
        public static extern void ainet_Shutdown(IntPtr hParentWnd);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_Destroy", ExactSpelling = true)]
        public static extern void ainet_Destroy();

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_GetMenuItemsCount", ExactSpelling = true)]
        public static extern Int32 ainet_GetMenuItemsCount(AinetMenuType menu);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_GetMenuItemsID", ExactSpelling = true)]
        public static extern AinetMenuID ainet_GetMenuItemsID(AinetMenuType menu, Int32 nIndex);

        /// <summary>
        /// Returns a string allocated by the native side. Callers copy it with
        /// Marshal.PtrToStringAuto and then release it with ainet_FreeWideString.
        /// </summary>
        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_GetMenuItemsText", ExactSpelling = true)]
        public static extern IntPtr ainet_GetMenuItemsText(AinetMenuType menu, Int32 nIndex);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_GetMenuItemsImage", ExactSpelling = true)]
        public static extern IntPtr ainet_GetMenuItemsImage(AinetMenuType menu, Int32 nIndex);

        /// <summary>
        /// Returns a native string holding an image file path. The menu builders load the file only
        /// when it exists.
        /// </summary>
        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_GetMenuItemsImagePNG", ExactSpelling = true)]
        public static extern IntPtr ainet_GetMenuItemsImagePNG(AinetMenuType menu, Int32 nIndex);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_ProcessMenuItem", ExactSpelling = true)]
        public static extern AinetMenuID ainet_ProcessMenuItem(IntPtr hParentWnd, Int32 nID);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_RegistrationManagerIsFullVersion", ExactSpelling = true)]
        public static extern Int32 ainet_RegistrationManagerIsFullVersion();

        /// <summary>
        /// Takes the cached version string and returns a native string that must be released with
        /// ainet_FreeWideString.
        /// </summary>
        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_GetProductDisplayVersion", ExactSpelling = true)]
        public static extern IntPtr ainet_GetProductDisplayVersion([MarshalAs(UnmanagedType.LPWStr)] String sVersion);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_FreeString", ExactSpelling = true)]
        public static extern void ainet_FreeString(IntPtr sBuffer);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_FreeWideString", ExactSpelling = true)]
        public static extern void ainet_FreeWideString(IntPtr sBuffer);

#region AshInet API

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_ShowBuyAndActivate", ExactSpelling = true)]
        public static extern AinetResult ainet_ShowBuyAndActivate(IntPtr hParentWnd);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_InitRegistrationManager", ExactSpelling = true)]
        public static extern Int32 ainet_InitRegistrationManager([MarshalAs(UnmanagedType.LPWStr)] String sSecret,
                                                                 [MarshalAs(UnmanagedType.LPWStr)] String sKeyVersion,
                                                                 [MarshalAs(UnmanagedType.LPWStr)] String sKeyID,
                                                                 [MarshalAs(UnmanagedType.LPWStr)] String sVal1,
                                                                 [MarshalAs(UnmanagedType.LPWStr)] String sVal2,
                                                                 [MarshalAs(UnmanagedType.LPWStr)] String sVal3);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetRegisterRegistryKey", ExactSpelling = true)]
        public static extern void ainet_SetRegisterRegistryKey(UIntPtr hBaseKey, [MarshalAs(UnmanagedType.LPWStr)] String sKey);

        [DllImport(AINET_FILE_NAME, EntryPoint = "ainet_SetSystemRegistryKey", ExactSpelling = true)]
        public static extern void ainet_SetSystemRegistryKey(UIntPtr hBaseKey, [MarshalAs(UnmanagedType.LPWStr)] String sKey);
        
#endregion AshInet API

        // END AshInet2 api calls ################################################

        // beginning of conveniece functions

        public static Boolean IsFullVersion()
        {
            // Any value other than AINET_TRUE, including error codes, counts as not a full
            // version. There is no try block, so a DLL load failure reaches the caller.
            if (AshInet2Api.ainet_RegistrationManagerIsFullVersion() != AINET_TRUE)
                return false;

            return true;
        }

        /// <summary>
        /// Falls back to "?" after writing the exception message to the trace listeners. Before
        /// Initialize, productVersion is empty and that empty string is what gets passed.
        /// </summary>
        public static String GetProductDisplayVersion()
        {
            try
            {
                String tempVersion = productVersion;
                IntPtr mem = AshInet2Api.ainet_GetProductDisplayVersion(tempVersion);
                // The text is copied into a managed string before the native buffer is freed;
                // reversing these two steps would read freed memory.
                String version = Marshal.PtrToStringAuto(mem);
                AshInet2Api.ainet_FreeWideString(mem);

                return version;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                return "?";
            }
        }

        /// <summary>
        /// Appends text-only entries, without icons, to the caller's menu. On an exception it shows
        /// the message and returns false; entries added before the failure stay in the menu.
        /// </summary>
        public static Boolean AddMenu(ref ContextMenu mainMenu, AinetMenuType ainetMenuType)
        {
            MenuItem item = new MenuItem();
            try
            {
                int count = AshInet2Api.ainet_GetMenuItemsCount(ainetMenuType);
                for (int i = 0; i < count; i++)
                {
                    AshInet2Api.AinetMenuID id = AshInet2Api.ainet_GetMenuItemsID(ainetMenuType, i);

                    // ID 0 becomes a WPF Separator, and no text is requested for it.
                    if (id == AinetMenuID.Seperator)
                    {
                        mainMenu.Items.Add(new Separator());
                    }
                    else
                    {
                        MenuItem menuItem = new MenuItem();

                        IntPtr mem = AshInet2Api.ainet_GetMenuItemsText(ainetMenuType, i);
                        String treeText = Marshal.PtrToStringAuto(mem);
                        AshInet2Api.ainet_FreeWideString(mem);

                        menuItem.Header = treeText;
                        menuItem.Click += Menu_Click;
                        // Stores the ID so that Menu_Click can send it back to
                        // ainet_ProcessMenuItem.
                        menuItem.CommandParameter = id;
                        mainMenu.Items.Add(menuItem);

                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new menu in which each item has text and, where available, an icon. On an
        /// exception the partly filled menu is still returned, after the message has been shown.
        /// </summary>
        public static ContextMenu GetMenu(AinetMenuType ainetMenuType)
        {
            ContextMenu mainMenu = new ContextMenu();
            MenuItem item = new MenuItem();
            try
            {
                int count = AshInet2Api.ainet_GetMenuItemsCount(ainetMenuType);
                for (int i = 0; i < count; i++)
                {
                    AshInet2Api.AinetMenuID id = AshInet2Api.ainet_GetMenuItemsID(ainetMenuType, i);

                    if (id == AinetMenuID.Seperator)
                    {
                        mainMenu.Items.Add(new Separator());
                    }
                    else
                    {
                        MenuItem menuItem = new MenuItem();

                        IntPtr mem = AshInet2Api.ainet_GetMenuItemsText(ainetMenuType, i);
                        String treeText = Marshal.PtrToStringAuto(mem);
                        AshInet2Api.ainet_FreeWideString(mem);

                        menuItem.Header = treeText;

                        // A null pointer from the DLL becomes a null string, which File.Exists
                        // rejects, so the item simply gets no icon.
                        mem = AshInet2Api.ainet_GetMenuItemsImagePNG(ainetMenuType, i);
                        String biImageFile = Marshal.PtrToStringAuto(mem);
                        AshInet2Api.ainet_FreeWideString(mem);

                        if (System.IO.File.Exists(biImageFile))
                        {
                            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                            BitmapImage src = new BitmapImage();
                            src.BeginInit();
                            // The path must be absolute. A relative path that passes File.Exists
                            // makes the Uri constructor throw UriFormatException, which ends the
                            // loop through the catch below.
                            src.UriSource = new Uri(biImageFile, UriKind.Absolute);
                            src.EndInit();
                            image.Source = src;
                            // Uniform keeps the image's aspect ratio when it is scaled to the icon
                            // area.
                            image.Stretch = System.Windows.Media.Stretch.Uniform;
                            menuItem.Icon = image;
                        }

                        menuItem.Click += Menu_Click;
                        menuItem.CommandParameter = id;

                        mainMenu.Items.Add(menuItem);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return mainMenu;
            }
            return mainMenu;
        }

        /// <summary>
        /// Behaves like GetMenu but appends to the caller's menu and returns that same instance.
        /// </summary>
        public static ContextMenu AddMenu2ContextMenu(ContextMenu mainMenu, AinetMenuType ainetMenuType)
        {
            MenuItem item = new MenuItem();
            try
            {
                int count = AshInet2Api.ainet_GetMenuItemsCount(ainetMenuType);
                for (int i = 0; i < count; i++)
                {
                    AshInet2Api.AinetMenuID id = AshInet2Api.ainet_GetMenuItemsID(ainetMenuType, i);

                    if (id == AinetMenuID.Seperator)
                    {
                        mainMenu.Items.Add(new Separator());
                    }
                    else
                    {
                        // If the first entry is a normal item, a separator is placed before it to
                        // divide the appended block from the existing entries. If the first entry
                        // is itself a separator, the branch above adds it instead, so exactly one
                        // leading divider results in both cases.
                        if(i==0)
                            mainMenu.Items.Add(new Separator());

                        MenuItem menuItem = new MenuItem();

                        IntPtr mem = AshInet2Api.ainet_GetMenuItemsText(ainetMenuType, i);
                        String treeText = Marshal.PtrToStringAuto(mem);
                        AshInet2Api.ainet_FreeWideString(mem);

                        menuItem.Header = treeText;

                        mem = AshInet2Api.ainet_GetMenuItemsImagePNG(ainetMenuType, i);
                        String biImageFile = Marshal.PtrToStringAuto(mem);
                        AshInet2Api.ainet_FreeWideString(mem);

                        if (System.IO.File.Exists(biImageFile))
                        {
                            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                            BitmapImage src = new BitmapImage();
                            src.BeginInit();
                            src.UriSource = new Uri(biImageFile, UriKind.Absolute);
                            src.EndInit();
                            image.Source = src;
                            image.Stretch = System.Windows.Media.Stretch.Uniform;
                            menuItem.Icon = image;
                        }

                        menuItem.Click += Menu_Click;
                        menuItem.CommandParameter = id;

                        mainMenu.Items.Add(menuItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // The returned menu still contains every entry added before the failure.
                System.Windows.MessageBox.Show(ex.Message);
                return mainMenu;
            }
            return mainMenu;
        }
    }
}
