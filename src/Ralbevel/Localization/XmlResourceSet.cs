using System;
using System.Globalization;
using System.Resources;
using System.Security.Permissions;

namespace Ralbevel.Localization
{
    /// <summary>
    /// Represents a set of XML resources
    /// </summary>
    /// <seealso cref="ResourceSet" />
    public class XmlResourceSet : ResourceSet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XmlResourceSet"/> class.
        /// </summary>
        /// <param name="cultureInfo">The culture information.</param>
        public XmlResourceSet(CultureInfo cultureInfo)
            : base(new XmlResourceReader(cultureInfo))
        {
        }

        /// <summary>
        /// Gets the default type of the reader.
        /// </summary>
        /// <returns></returns>
        public override Type GetDefaultReader()
        {
            // Tells ResourceManager which reader type produces these sets; entries are loaded once
            // when the set is built.
            return typeof(XmlResourceReader);
        }
    }
}
