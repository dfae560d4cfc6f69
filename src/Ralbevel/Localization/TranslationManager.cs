/*
 * Holds the process-wide translation manager, built lazily under a lock with an XML translation
 * provider from the entry assembly. It picks its starting language from the registry, then from
 * the assembly's neutral-language attribute, then en-US. The current language is the calling
 * thread's UI culture. Setting it checks the value against the provider's language list, stores
 * the name in the registry and raises LanguageChanged. LanguageChangedEventManager forwards that
 * event so bound TranslationData items read their text again. Translate, GetString and
 * FormatTranslation all look keys up through the provider and return "!key!" when a key is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Ralbevel.ApplicationUtils;
using Microsoft.Win32;

namespace Ralbevel.Localization
{
    /// <summary>
    /// Manages the localization of data loaded from Resource files, etc.
    /// </summary>
    public class TranslationManager
    {
        /// <summary>
        /// Event that is raised when the language has changed.
        /// </summary>
        public event EventHandler LanguageChanged;

        /// <summary>
        /// The instance of the translationmanager in the current thread
        /// </summary>
        private static volatile TranslationManager _translationManager = null;

        /// <summary>
        /// Guards first-time creation in Instance. It is static, so every thread shares this one
        /// lock.
        /// </summary>
        private static object m_lock = new object();

        /// <summary>
        /// TranslateExtension sets this on every ProvideValue from the designer's default
        /// IsInDesignMode metadata. Translate and XmlResourceReader read it to switch to
        /// design-time loading.
        /// </summary>
        public bool IsInDesignMode
        { get => _bDesignMode; set => _bDesignMode = value; }

        private bool _bDesignMode = false;

        /// <summary>
        /// Gets the current language.
        /// </summary>
        public CultureInfo CurrentLanguage
        {
            // Works per thread: the getter returns, and the setter changes, only the calling
            // thread's CurrentUICulture.
            get
            {
                return Thread.CurrentThread.CurrentUICulture;
            }
            set
            {
                // A null value is ignored. This also ends the fallback chain below when the
                // provider list is empty and FirstOrDefault yields null.
                if (value != null)
                {
                    // Because names are compared, setting the culture already in use does nothing:
                    // there is no registry write and no LanguageChanged event.
                    if (value.Name != Thread.CurrentThread.CurrentUICulture.Name)
                    {
                        // Reads through the static instance, not this object, so Instance must
                        // already be assigned before any call lands here.
                        var list = _translationManager.TranslationProvider.Languages;
                        if (list.Contains(value))
                        {
                            // The thread culture is switched before the event is raised, so
                            // listeners that translate again on LanguageChanged already see the
                            // new culture.
                            System.Threading.Thread.CurrentThread.CurrentUICulture = value;
                            // Stores the chosen name, e.g. "de-DE", under the "Language" value
                            // that Instance reads back at the next start.
                            AppHelper.Instance.SetRegistryString("", "Language", value.Name);
                            OnLanguageChanged();
                        }
                        else
                        {
                            Trace.TraceWarning(string.Format("language: {0} is not supported!", value.NativeName));
                            // An unsupported culture falls back through a recursive call: en-US if
                            // listed, then de-DE, then the first listed language. Each fallback
                            // comes from the list itself, so the recursion stops after one step.
                            if (list.Contains(new CultureInfo("en-US")))
                            {
                                _translationManager.CurrentLanguage = new CultureInfo("en-US");
                            }
                            else if (list.Contains(new CultureInfo("de-DE")))
                            {
                                _translationManager.CurrentLanguage = new CultureInfo("de-DE");
                            }
                            else
                            {
                                _translationManager.CurrentLanguage = _translationManager.Languages.FirstOrDefault();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the available languages.
        /// </summary>
        public IList<CultureInfo> Languages
        {
            // Returns the provider's own list, not a copy, or a new empty list when no provider is
            // set.
            get
            {
                // get the list of languages from the provider

                if (TranslationProvider != null)
                {
                    return TranslationProvider.Languages;
                }
                else
                {
                    return new List<CultureInfo>();
                }
            }
        }

        public static TranslationManager Instance
        {
            get
            {
                // The outer test skips the lock once a manager with a provider exists. A manager
                // whose provider is null counts as not built.
                if (_translationManager == null || _translationManager.TranslationProvider == null)
                {
                    //27984 perform locking on instance creation
                    lock (m_lock)
                    {
                        // Another thread may have built it while this one waited.
                        if (_translationManager != null && _translationManager.TranslationProvider != null)
                        {
                            return _translationManager;
                        }
                        // The static field is assigned once the provider is set, so no other
                        // thread sees a manager without one, and before the CurrentLanguage calls
                        // below, because the setter reads the language list through it.
                        TranslationManager manager = new TranslationManager();
                        // The provider's constructor already fills the language list. In the
                        // designer that list holds only en-US.
                        manager.TranslationProvider = new XMLTranslationProvider("Resources", Assembly.GetEntryAssembly());
                        _translationManager = manager;
                        if (_translationManager.TranslationProvider == null)
                        {
                            throw new Exception("Not all required attributes (company and or title) are set!");
                        }
                        // Looks up the stored "Language" value, passing the current-user and
                        // local-machine hives. A missing or empty value falls through to the
                        // assembly default.
                        string strLanguage = AppHelper.Instance.GetRegistryString("", "Language", null, new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine });
                        if (String.IsNullOrEmpty(strLanguage))
                        {
                            // The entry assembly's NeutralResourcesLanguageAttribute supplies the
                            // default culture name. Without that attribute, en-US is used.
                            NeutralResourcesLanguageAttribute attr = (NeutralResourcesLanguageAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(NeutralResourcesLanguageAttribute));
                            if (attr != null)
                            {
                                strLanguage = attr.CultureName;
                            }
                            else
                            {
                                strLanguage = "en-US";
                            }
                        }

                        if (!String.IsNullOrEmpty(strLanguage))
                        {
                            IList<CultureInfo> lstLanguages = _translationManager.TranslationProvider.Languages;
                            bool bFound = false;
                            foreach (CultureInfo culture in lstLanguages)
                            {
                                // Compares each listed culture's name with the stored name,
                                // ignoring case, so a stored "de-de" matches de-DE.
                                if (String.Compare(culture.ToString(), strLanguage, true) == 0)
                                {
                                    _translationManager.CurrentLanguage = new CultureInfo(strLanguage);
                                    bFound = true;
                                    break;
                                }
                            }
                            // If neither the stored name nor the default is available, the
                            // thread's existing UI culture is kept when it is supported. Passing
                            // that culture to the setter changes nothing, because the names are
                            // equal. Otherwise en-US is used, else the first listed language.
                            if (!bFound)
                            {
                                if (lstLanguages.Contains(Thread.CurrentThread.CurrentUICulture))
                                {
                                    _translationManager.CurrentLanguage = Thread.CurrentThread.CurrentUICulture;
                                }
                                else if (lstLanguages.Contains(new CultureInfo("en-US")))
                                {
                                    _translationManager.CurrentLanguage = new CultureInfo("en-US");
                                }
                                else
                                {
                                    _translationManager.CurrentLanguage = lstLanguages.FirstOrDefault();
                                }
                            }
                        }
                        else
                        {
                            throw new Exception("No translation files were found!");
                        }
                    }
                }
                return _translationManager;
            }
        }

        /// <summary>
        /// Supplies translations and the language list. Instance installs an
        /// XMLTranslationProvider, and Translate treats null as having no translations.
        /// </summary>
        public ITranslationProvider TranslationProvider
        {
            get; set;
        }

        /// <summary>
        /// Raised from the CurrentLanguage setter after the thread culture changes.
        /// LanguageChangedEventManager subscribes here and passes the event on to its
        /// TranslationData listeners.
        /// </summary>
        private void OnLanguageChanged()
        {
            if (LanguageChanged != null)
            {
                LanguageChanged(this, EventArgs.Empty);
            }
        }

        // ----------------------------------------------------------------------
        public string GetString(string key)
        {
            var locString = Translate(key) as string;
            if (locString != null)
            {
                if ((locString.Length > 0))
                { locString = locString.Replace("\\r\\n", "\r\n"); }
            }
            return locString;
        }

        // ----------------------------------------------------------------------
        public string FormatTranslation(string value, params object[] args)
        {
            // The translated text is the format string, e.g. "{0} files" with 3 gives "3 files". A
            // missing key yields "!key!", which has no placeholders, so the arguments are dropped.
            string sText = GetString(value);
            return String.Format(sText, args);
        }

        // ----------------------------------------------------------------------
        public object Translate(string key)
        {
            // In the designer the manager may have no provider yet, so one is built on demand from
            // the entry assembly.
            if ((TranslationProvider == null) && (Instance.IsInDesignMode))
            {
                Instance.TranslationProvider = new XMLTranslationProvider("Resources", Assembly.GetEntryAssembly());
            }

            if (TranslationProvider != null)
            {
                // Looks the key up through the provider for the calling thread's UI culture.
                object locSring = TranslationProvider.Translate(key);
                if (locSring != null)
                {
                    return locSring;
                }
                else
                {
                    Trace.WriteLine(String.Format("<{0}>MISSINGTRANSLATION</{0}>", key));
                }
            }
            // Reached for a missing key or when there is no provider. The key is shown between
            // exclamation marks, e.g. "Save" becomes "!Save!", so gaps stay visible in the UI.
            return String.Format("!{0}!", key);
        }

        // ----------------------------------------------------------------------
    }

}
