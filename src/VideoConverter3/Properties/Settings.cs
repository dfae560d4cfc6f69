namespace VideoConverter3.Properties
{
    /// <summary>
    /// The user's settings, kept by the framework in the user's config file: the window's place and
    /// state, the language and the profile, read at start and written back when the window closes.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string Language
        {
            get { return (string)this["Language"]; }
            set { this["Language"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string Profile
        {
            get { return (string)this["Profile"]; }
            set { this["Profile"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool RememberWindowSizePosition
        {
            get { return (bool)this["RememberWindowSizePosition"]; }
            set { this["RememberWindowSizePosition"] = value; }
        }

        /// <summary>
        /// Empty until the window has been closed once, so the first start keeps the window's own
        /// size.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("Empty")]
        public System.Windows.Rect Location
        {
            get { return (System.Windows.Rect)this["Location"]; }
            set { this["Location"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("Normal")]
        public System.Windows.WindowState WindowState
        {
            get { return (System.Windows.WindowState)this["WindowState"]; }
            set { this["WindowState"] = value; }
        }
    }
}
