/*
 * Provides translations from per-language XML files. Lookups go through an XmlResourceManager that
 * builds XmlResourceSet objects for the current UI culture, while the language list is built once
 * in the constructor. Languages are found either in a "translation" folder beside the application
 * or, if that folder is absent, among the .xml entries compiled into the entry assembly's WPF
 * resources. A file counts only when its root Language attribute is a known culture name and
 * matches the five characters after the last underscore in its name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml;
using Ralbevel.ApplicationUtils;
using Ralbevel.Exceptions;

namespace Ralbevel.Localization
{
    /// <summary>
    /// Localisation from an xml resource file
    /// </summary>
    /// <seealso cref="ITranslationProvider" />
    public class XMLTranslationProvider : ITranslationProvider
    {
        private readonly XmlResourceManager _resourceManager;
        /// <summary>
        /// Filled by FillLanguages and handed out as-is by Languages, so every caller holds this
        /// same list object.
        /// </summary>
        private List<CultureInfo> languages = new List<CultureInfo>();
        /// <summary>
        /// Static, so filling is serialized across all provider instances, while each instance
        /// keeps its own list.
        /// </summary>
        private static object m_lock = new object();

        public XMLTranslationProvider(string baseName, Assembly assembly)
        {
            _resourceManager = new XmlResourceManager(baseName, assembly, typeof(XmlResourceSet));
            this.FillLanguages();
        }

        private void FillLanguages()
        {
            lock (m_lock)
            {
                this.languages.Clear();
                // In the designer only en-US is offered and no files are read.
                var bDesignmode = (Boolean)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
                if (bDesignmode)
                {
                    languages.Add(new CultureInfo("en-US"));
                }
                else
                {
                    var directory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "translation"));
                    // Without the folder, languages come from embedded resources, and the return
                    // below skips the folder path.
                    if (!directory.Exists)
                    {
                        var assembly = Assembly.GetEntryAssembly();

                        // WPF compiles application resources into "<AssemblyName>.g.resources".
                        // Each entry key is a resource path inside it.
                        string name = assembly.GetName().Name + ".g.resources";
                        var stream = assembly.GetManifestResourceStream(name);
                        var resourceReader = new ResourceReader(stream);
                        foreach (System.Collections.DictionaryEntry entry in resourceReader)
                        {
                            String key = (String)entry.Key;
                            // Every .xml entry is inspected, wherever it sits in the resource
                            // tree.
                            if (Regex.IsMatch(key, @"\.xml$"))
                            {
                                    Uri uri = new Uri("pack://application:,,,/" + key);
                                    System.IO.Stream input = Application.GetResourceStream(uri).Stream;
                                    XmlDocument doc = new XmlDocument();
                                    doc.XmlResolver = null;
                                    doc.Load(input);
                                    input.Close();

                                // The root element must carry a Language attribute. Without it the
                                // indexer returns null and reading Value throws
                                // NullReferenceException.
                                string sXMLLanguage = doc.DocumentElement.Attributes["Language"].Value;

                                // Takes the five characters after the last underscore, e.g. key
                                // "translation/app_de-de.xml" gives "de-de". With fewer than five
                                // characters left, Substring throws ArgumentOutOfRangeException.
                                string sFilenameLanguage = key.Substring((key.LastIndexOf("_") + 1), 5); // Calulate length of language name in localization xml file name
                                // The attribute must equal a known culture name exactly, with
                                // case, e.g. "de-DE". Otherwise the file is traced and skipped.
                                if(!CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c=>c.Name.Equals(sXMLLanguage)))
                                {
                                    Trace.WriteLine("LOCALISATION ERROR: " + sXMLLanguage + " is not a valid CultureInfo. Please check " + key);
                                    continue;
                                }

                                // The part taken from the file name is compared ignoring case, so
                                // "de-de" matches a Language of "de-DE".
                                if (String.Compare(sFilenameLanguage, sXMLLanguage, true) != 0)
                                {
                                    Trace.WriteLine("LOCALISATION ERROR: " + sXMLLanguage + " doesn't fit to " + key);
                                    continue;
                                } 
                                
                                languages.Add(new CultureInfo(sXMLLanguage));

                            }
                        }
                        resourceReader.Close();
                        return;
                    }

                    // Only files named "<EntryAssemblyName>_xx-xx.xml" are taken, e.g.
                    // "App_de-DE.xml".
                    var localizationFiles = directory.GetFiles(Assembly.GetEntryAssembly().GetName().Name + "_??-??.xml");

                    // An existing folder with no matching files is traced, and a
                    // MissingComponentException is thrown.
                    if (localizationFiles.Length == 0)
                    {
                        Trace.WriteLine(string.Format("No resource XML files found in {0}!!!", directory.FullName));
                        throw new MissingComponentException("Missing Translation XML", ActionType.OfferRepairAndOrUpdateFromBugreport);
                    }

                    foreach (var file in localizationFiles)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        // Malformed XML makes Load throw, which ends the whole fill.
                        doc.Load(file.FullName);

                        string sXMLLanguage = doc.DocumentElement.Attributes["Language"].Value;

                        string sFileName = file.Name;
                        string sFilenameLanguage = sFileName.Substring((sFileName.LastIndexOf("_") + 1), 5); // Calulate length of language name in localization xml file name
                        if (!CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c => c.Name.Equals(sXMLLanguage)))
                        {
                            Trace.WriteLine("LOCALISATION ERROR: " + sXMLLanguage + " is not a valid CultureInfo. Please check " + file.FullName);
                            continue;
                        }
                        if (String.Compare(sFilenameLanguage, sXMLLanguage, true) != 0)
                        {
                            Trace.WriteLine("LOCALISATION ERROR: " + sXMLLanguage + " doesn't fit to " + file.FullName);
                            continue;
                        }

                        languages.Add(new CultureInfo(sXMLLanguage));
                    }
                }
            }

        }

        // translation functions
        /// <summary>
        /// Translates the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public object Translate(string key)
        {
            // The XmlResourceManager finds the key in the set for the calling thread's UI culture.
            // It creates that set on first use for five-character culture names.
            return _resourceManager.GetString(key);
        }

        public IList<CultureInfo> Languages
        {
            get
            {
                // Returns the list itself, so TranslationManager and the language view share one
                // instance.
                return languages;
            }
        }

    }
}
