/*
 * Loads one culture's translation file into a key/value table when constructed, for XmlResourceSet
 * to read through the IResourceReader enumerator. The file "<EntryAssemblyName>_<culture>.xml"
 * comes from the "translation" folder beside the application, from a design-time folder, or from
 * the entry assembly's embedded WPF resources. Each element below the root becomes an entry keyed
 * by its element name, and the first occurrence of a name wins.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Resources;
using System.Xml.Linq;
using Ralbevel.Exceptions;

namespace Ralbevel.Localization
{
    /// <summary>
    ///     Defines a reader that enumerates XML resource files for a particular culture.
    /// </summary>
    /// <seealso cref="IResourceReader" />
    public sealed class XmlResourceReader : IResourceReader
    {
        /// <summary>
        /// Maps element names to text. Dispose sets it to null, so enumerating after Close throws.
        /// </summary>
        private Hashtable resources;
        private CultureInfo culture;

        public XmlResourceReader(CultureInfo cultureInfo)
        {
            resources = new Hashtable();
            this.culture = cultureInfo;

            // The table is complete before the constructor returns, and enumeration only walks it.
            this.ReadResources(cultureInfo);
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return resources.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Close and Dispose do the same thing.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            resources = null;
            this.culture = null;

            GC.SuppressFinalize(this);
        }

        private String GetFullPath(XElement xElement)
        {
            if (xElement.Parent != null)
                return this.GetFullPath(xElement.Parent) + "/" + xElement.Name.LocalName;
            else
                return "/" + xElement.Name.LocalName;
        }

        private void ReadResources(CultureInfo cultureInfo)
        {
            XDocument document = null;
            string sLang = cultureInfo.Name;
            var sAssemblyName = Assembly.GetEntryAssembly().GetName().Name;
            string sFileName = sAssemblyName + "_" + sLang + ".xml";
            string sFile = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "translation"), sFileName);

            // Reading Instance here builds the translation manager if it does not exist yet.
            if (TranslationManager.Instance.IsInDesignMode)
            {
                // In the designer the file is taken from the folder named in the TRANSLATIONDIR
                // environment variable, or from C:\Translation when it is unset. If the file is
                // not there, the table stays empty and no error is raised.
                var sLocalization = Environment.GetEnvironmentVariable("TRANSLATIONDIR");
                if (string.IsNullOrEmpty(sLocalization))
                {
                    sLocalization = "C:\\Translation";
                }

                sFile = Path.Combine(sLocalization, sFileName);
                if (!File.Exists(sFile))
                    return;
            }


            if (!File.Exists(sFile))
            {
                // The embedded path uses the lower-cased file name, e.g.
                // "translation/app_de-de.xml".
                String translationFilePath = "pack://application:,,,/translation/" + sFileName.ToLowerInvariant();
                StreamResourceInfo info = System.Windows.Application.GetResourceStream(new Uri(translationFilePath));
                // A null result is raised as a MissingComponentException naming the on-disk path.
                if (info == null)
                {
                    throw new MissingComponentException(sFile);
                }
                var stream = info.Stream;
                if (stream != null)
                {
                    var streamReader = new StreamReader(stream);
                    if (streamReader != null)
                    {
                        document = XDocument.Parse(streamReader.ReadToEnd());
                        streamReader.Close();
                    }
                }
            }
            else
            {
                document = XDocument.Load(sFile);
            }

            if (document == null)
                return;

            // read the localization

            foreach (XElement node in document.Root.Descendants())
            {
                // Every descendant at any depth is read and keyed by its element name, with the
                // namespace in braces if it has one. For an element with attributes, only the
                // first attribute's value is stored, because later attributes find the key already
                // taken: <Save Text="Speichern" Tip="Store"/> maps Save to Speichern.
                if (node.HasAttributes == true)
                {
                    foreach (var attr in node.Attributes())
                    {
                        var key = node.Name.ToString();
                        if (resources.ContainsKey(key) == false)
                        {
                            resources.Add(key, attr.Value);
                        }
                    }
                }
                else
                {
                    // An element without attributes stores its Value, which is the joined text of
                    // all its descendants. So a parent that only groups children also gets their
                    // combined text.
                    var key = node.Name.ToString();
                    if (resources.ContainsKey(key) == false)
                    {
                        resources.Add(key, node.Value);
                    }
                }
            }

        }
        
    }
}
