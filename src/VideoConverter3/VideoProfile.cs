/*
 * Reads a video profile XML file in two ways. LoadMetaInformations parses only the root's name,
 * description and categories, for listing the profile. Load keeps the whole parsed file in
 * Document until Unload drops it or Save writes it back to File. The metadata comes from
 * localization-id attributes translated through TranslationManager, or, when those are absent,
 * from a child under m_CmDevice/sMetaTags that matches the current language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using VideoConverter3.Properties;
using Ralbevel.Localization;
using System.Windows.Interop;
using System.Xml.XPath;
using System.Collections;
using System.Windows;
using System.Windows.Media.TextFormatting;
using System.Globalization;

namespace VideoConverter3
{
    class VideoProfile
    {
        /// <summary>
        /// Untranslated category ids; in the attribute variant, Categorys holds their translations
        /// in the same order.
        /// </summary>
        IList<string> categorysIds;
        IList<string> categorys;

        private String name;
        public String Name { get { return name; } set { name = value; } }

        private string description;
        public string Description { get { return description; } set { description = value; } }

        private string file;
        public string File{ get { return file; } set { file = value; } }

        public IList<string> Categorys { get { return categorys; } set { categorys = value; } }

        public IList<string> CategorysIds { get { return categorysIds; } set { categorysIds = value; } }

        private XmlDocument document;
        public XmlDocument Document {get{return document;} set{document = value;}}

        public VideoProfile(String file)
        {
            File = file;
            Categorys = new List<string>();
            CategorysIds = new List<string>();
        }

        public void LoadMetaInformations()
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops external entities and DTDs referenced by the file from being
            // fetched.
            doc.XmlResolver = null;
            doc.Load(File);
            XmlElement root = doc.DocumentElement;
            // Variant VideoProfile
            try {
                // A root without sName gives a null attribute, so .Value throws and the file is
                // rejected with a plain Exception.
                XmlAttribute _name = root.Attributes["sName"];
                Name = _name.Value;
            }
            catch {
                doc = null;
                throw new Exception();
            }
            try {
                XmlAttribute _description = root.Attributes["sProfileDescriptionLID"];
                XmlAttribute _categorys = root.Attributes["vlProfileCategoryLID"];
                // Description is set before the category attribute is read, so if only
                // vlProfileCategoryLID is missing, the translated description stays set while the
                // CmDevice branch runs.
                Description = _description.Value;
                Description = TranslationManager.Instance.Translate(Description).ToString();

                // RemoveEmptyEntries drops empty ids, so "a;;b;" gives the ids a and b.
                string[] categorys = _categorys.Value.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
                CategorysIds = categorys.ToList();
                IList<string> cats = new List<string>();
                foreach (string cat in CategorysIds)
                {
                    cats.Add(TranslationManager.Instance.Translate(cat).ToString());
                }
                Categorys = cats;
            }
            catch {
                //CmDevice Profile
                try {
                    // Any failure in this branch is swallowed and the values set so far are kept,
                    // so a profile with a name but no further metadata still loads.
                    CultureInfo lang = TranslationManager.Instance.CurrentLanguage;
                    XmlNode cmDevice = root.SelectSingleNode("m_CmDevice");
                    if (cmDevice != null) {
                        XmlNode sMetaTags = cmDevice.SelectSingleNode("sMetaTags");
                        if (sMetaTags != null && lang != null) {
                            foreach (XmlNode node in sMetaTags.ChildNodes)
                            {
                                // This is a substring test on the culture name: for en-US, a child
                                // named en matches, and so does one named US.
                                if (lang.Name.Contains(node.Name))
                                {
                                    String[] cat = node.Attributes["sProfileCategory"].Value.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                                    Categorys = cat.ToList();
                                    // Both properties share one list here, since this variant has
                                    // no separate ids.
                                    CategorysIds = Categorys;
                                    Description = node.Attributes["sProfileDescription"].Value;
                                    Name = node.Attributes["sProfileName"].Value;
                                    break;
                                }
                            }
                        } 
                    }
                }
                catch { }
            }
            doc = null;
        }


        public void Load()
        {
            try
            {
                Document = new XmlDocument();
                Document.XmlResolver = null;
                // Load errors propagate, and Document is then left holding the new empty document
                // instead of the earlier one.
                Document.Load(File);
            }
            catch
            {
                throw;
            }
        }

        public void Unload()
        {
            Document = null;
        }

        /// <summary>
        /// Write errors, and a null Document after Unload, go to the caller.
        /// </summary>
        public void Save()
        {
            Document.Save(File);
        }
    }
}
