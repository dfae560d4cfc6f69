/*
 * Wraps one node of a video profile's XML document, located by an XPath relative to the document
 * root, and reads and writes its attributes as typed values. The indexer picks a converter for
 * each attribute from the prefix of its name, with any "m_" removed, and falls back to the prefix
 * of the element's own name. Each converter turns stored attribute text into a value on read and
 * turns a value back into text on write. The single-path constructor and the static helpers
 * resolve against VideoProfileManager.CurrentProfile, so that profile must be available before
 * they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Collections.ObjectModel;

namespace VideoConverter3
{
    class VideoProfileElement
    {
        private string path;
        /// <summary>
        /// The wrapped node, or null when the XPath matched nothing; each member checks it before
        /// use, so an empty wrapper can still be passed around.
        /// </summary>
        private XmlNode element;

        public VideoProfileElement(VideoProfile profile, string path)
        {
            this.path = path;

            try
            {
                // The path is evaluated from the root element and SelectSingleNode keeps only the
                // first match or null; an invalid XPath expression throws out of the constructor.
                XmlElement rootElement = profile.Document.DocumentElement;
                element = rootElement.SelectSingleNode(path);
            }
            catch
            {
                throw;
            }
        }

        public VideoProfileElement(string path) : this(VideoProfileManager.CurrentProfile, path) { }
        public VideoProfileElement(XmlNode node) { element = node; }

        /// <summary>
        /// Unlike Child, this returns null instead of an empty wrapper when the path is null or
        /// matches nothing.
        /// </summary>
        static public VideoProfileElement Element(string path)
        {
            if (path != null)
            {
                VideoProfileElement element = new VideoProfileElement(path);
                if (element.element != null)
                    return element;
                return null;
            }
            return null;
        }

        /// <summary>
        /// A null path or a missing node gives an empty list rather than null, so callers can
        /// iterate the result directly.
        /// </summary>
        static public IList<VideoProfileElement> ElementChilds(string path)
        {
            if (path != null)
            {
                VideoProfileElement element = new VideoProfileElement(path);
                if (element.element != null)
                    return element.Childs;
                return new List<VideoProfileElement>();
            }
            return new List<VideoProfileElement>();
        }

        /// <summary>
        /// Reading a missing attribute yields the typed default of its prefix, and setting one adds
        /// it. Reading from a missing element yields the boxed int 0 rather than a typed default.
        /// </summary>
        public object this[string key]
        {
            get
            {
                try
                {
                    if (element != null)
                    {
                        // A missing attribute passes null to the converter, which yields that
                        // converter's default, for example 0 for a "dw" attribute or "" for an "s"
                        // attribute.
                        XmlAttribute attribute = element.Attributes[key];
                        IProfileValueConverter converter = GetConverter(key);
                        return converter.Convert(attribute != null ? attribute.Value : null);
                    }
                    return 0;
                }
                catch
                {
                    throw;
                }
            }
            set
            {
                try
                {
                    if (element != null)
                    {
                        // A missing attribute is created through OwnerDocument so it belongs to
                        // the same document, and then appended, so assigning always leaves the
                        // attribute present.
                        XmlAttribute attribute = element.Attributes[key] ?? element.Attributes.Append(element.OwnerDocument.CreateAttribute(key));
                        IProfileValueConverter converter = GetConverter(attribute.Name);
                        // Null is stored as "" without going through the converter; an empty "dw"
                        // attribute then reads back as 0.
                        if (value != null)
                            attribute.Value = converter.ConvertBack(value).ToString();
                        else
                            attribute.Value = "";
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        public IList<VideoProfileElement> Childs
        {
            get
            {
                // A new list is built on each call, so adding to or removing from it does not
                // change the XML.
                IList<VideoProfileElement> childs = new List<VideoProfileElement>();
                if (element != null)
                {
                    if (element.ChildNodes != null)
                    {
                        // ChildNodes also holds text and comment nodes, and each is wrapped as
                        // well; their ToString gives names such as "#text".
                        foreach (XmlNode childNode in element.ChildNodes)
                        {
                            childs.Add(new VideoProfileElement(childNode));
                        }
                        return childs;
                    }
                }
                return childs;
            }
        }

        public VideoProfileElement Child(string path)
        {
            VideoProfileElement child;
            // With a node and a path, the path is evaluated relative to this node, and a failed
            // match gives a wrapper around null rather than null.
            if (path != null && element != null)
            {
                try
                {
                    XmlNode node = element.SelectSingleNode(path);
                    child = new VideoProfileElement(node);
                }
                catch
                {
                    throw;
                }
            }
            else
            {
                // Without a node of its own, the path is resolved from the current profile's root
                // instead.
                return new VideoProfileElement(path);
            }
            return child;
        }

        public override string ToString()
        {
            if (element != null)
                return element.Name;
            return base.ToString();
        }

        /// <summary>
        /// The first matching prefix wins, and anything unmatched ends with the pass-through
        /// objectConverter.
        /// </summary>
        private IProfileValueConverter GetConverter(string attribute)
        {
            if (attribute == null)
                return null;

            IProfileValueConverter converter = new objectConverter();

            // Replace removes every "m_" in the name, not just the leading one; "m_dwRate" becomes
            // "dwRate" and is then matched as "dw".
            if (attribute.StartsWith("m_"))
                attribute = attribute.Replace("m_", "");

            if (attribute.StartsWith("s"))
                converter = new sToStringConverter();
            else if (attribute.StartsWith("dw"))
                converter = new dwToIntConverter();
            else if (attribute.StartsWith("vl"))
                converter = new vlToObservableCollectionConverter();
            else if (attribute.StartsWith("l"))
                converter = new lToIntConverter();
            else if (attribute.StartsWith("hr"))
                converter = new hrToBooleanConverter();
            else if (attribute.StartsWith("i"))
                converter = new iToIntConverter();
            else if (attribute.StartsWith("b"))
                converter = new bToBoolConverter();
            else if (attribute.StartsWith("ll"))
                converter = new llToIntConverter();
            else if (element != null && attribute != element.Name && attribute != element.Name.Replace("m_", ""))
            {
                // The retry passes the element's name, which equals or strips to that same name,
                // so the second call cannot recurse again. For an element named "sTitle", an
                // attribute "Value" matches no prefix and gets the string converter through "s".
                converter = GetConverter(element.Name);
            }
            return converter;
        }
    }

    /// <summary>
    /// Hands values through unchanged, apart from null becoming "".
    /// </summary>
    class objectConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return "";
            return value;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "";
            return value;
        }
    }

    /// <summary>
    /// Both directions return text, and null becomes "".
    /// </summary>
    class sToStringConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return "";
            return value.ToString();
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "";
            return value.ToString();
        }
    }

    /// <summary>
    /// Text that does not parse as a 32-bit integer reads as 0: "12" gives 12, while "abc" or
    /// "3000000000" give 0. Writing works the same way, so a non-numeric value is stored as "0".
    /// </summary>
    class dwToIntConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return 0;
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result;
            return 0;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "0";
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result.ToString();
            return "0";
        }
    }

    /// <summary>
    /// Holds a list as ';'-separated text.
    /// </summary>
    class vlToObservableCollectionConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return new ObservableCollection<string>();
            try
            {
                // Empty entries are dropped, so "a;;b;" reads as two items, "a" and "b".
                string[] list = value.ToString().Split(new char[]{ ';' }, StringSplitOptions.RemoveEmptyEntries);
                return new ObservableCollection<string>(list.ToList());
            }
            catch
            {
                return new ObservableCollection<string>();
            }
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "";
            try
            {
                // Each item is written followed by ';', so ["a","b"] becomes "a;b;". A value that
                // is not an ObservableCollection<string> fails the cast and is stored as "".
                ObservableCollection<string> list = (ObservableCollection<string>)value;
                string result = "";
                foreach (string s in list)
                {
                    result += s;
                    result += ";";
                }
                return result;
            }
            catch
            {
                return "";
            }
        }
    }

    /// <summary>
    /// Parses as a 64-bit integer, so "3000000000" survives a read here; null or unparseable text
    /// gives the int 0.
    /// </summary>
    class lToLongConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return 0;
            long result = 0;
            if (Int64.TryParse(value.ToString(), out result))
                return result;
            return 0;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "0";
            long result = 0;
            if (Int64.TryParse(value.ToString(), out result))
                return result.ToString();
            return "0";
        }
    }

    /// <summary>
    /// Same 32-bit parsing as dwToIntConverter: failures read as 0 and are written as "0".
    /// </summary>
    class lToIntConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return 0;
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result;
            return 0;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "0";
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result.ToString();
            return "0";
        }
    }

    /// <summary>
    /// Same 32-bit parsing and defaults as dwToIntConverter.
    /// </summary>
    class llToIntConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return 0;
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result;
            return 0;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "0";
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result.ToString();
            return "0";
        }
    }

    /// <summary>
    /// Same 32-bit parsing and defaults as dwToIntConverter.
    /// </summary>
    class iToIntConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return 0;
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result;
            return 0;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "0";
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
                return result.ToString();
            return "0";
        }
    }

    /// <summary>
    /// Inverted mapping: stored 0 reads as true, and any other integer reads as false.
    /// </summary>
    class hrToBooleanConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return false;
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
            {
                if (result == 0)
                    return true;
                else
                    return false;
            }
            // A value that is present but is not an integer reads as true, while a missing one
            // reads as false.
            return true;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "1";
            bool result = false;
            // Boolean.TryParse accepts only "True" or "False" text in any letter case, so true is
            // written as "0". False, null and text such as "1" are all written as "1".
            if (Boolean.TryParse(value.ToString(), out result))
                if (result)
                    return "0";
                else
                    return "1";
            return "1";
        }
    }

    /// <summary>
    /// Any nonzero integer reads as true; null, 0 or non-numeric text read as false.
    /// </summary>
    class bToBoolConverter : IProfileValueConverter
    {
        public object Convert(object value)
        {
            if (value == null)
                return false;
            int result = 0;
            if (Int32.TryParse(value.ToString(), out result))
            {
                if (result == 0)
                    return false;
                else
                    return true;
            }
            return false;
        }

        public object ConvertBack(object value)
        {
            if (value == null)
                return "0";
            bool result = false;
            // Only text that parses to true is written as "1". Everything else, including an int 1
            // whose text is "1", is written as "0".
            if (Boolean.TryParse(value.ToString(), out result))
                if (result)
                    return "1";
                else
                    return "0";
            return "0";
        }
    }
}
