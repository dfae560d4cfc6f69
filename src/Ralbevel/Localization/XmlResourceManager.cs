using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace Ralbevel.Localization
{
    public sealed class XmlResourceManager : ResourceManager, IDisposable
    {
        public XmlResourceManager(String baseName, Assembly assembly, Type usingResourceSet)
            : base(baseName, assembly, usingResourceSet)
        {
        }

        /// <summary>
        /// Caches one XmlResourceSet per culture name in ResourceSets and creates it on first
        /// request when createIfNotExists is true.
        /// </summary>
        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            if (culture == null)
                throw new ArgumentNullException("culture");

            // For some reason the language name is sometimes empty, e.g on Win10 64-bit.
            // See under: https://social.msdn.microsoft.com/Forums/en-US/1fe7c4b0-3800-432d-a019-e0d9520b1513/cultureinfo-keeps-returning-empty-ietflanguagetag-?forum=windowsgeneraldevelopmentissues
            // For example, CultureInfo.CurrentUICulture.ToString() return "" instead of "de-DE"
            // Workarond: use CurrentThread
            if (string.IsNullOrEmpty(culture.Name))
            {
                // An empty name, as on the invariant culture, is replaced by the thread's UI
                // culture.
                culture = Thread.CurrentThread.CurrentUICulture;
            }

            // The culture.Name must be a five characters string
            if (culture.Name.Length == 5 && !this.ResourceSets.Contains(culture.Name))
            {
                if (createIfNotExists == true)
                {
                    this.ResourceSets.Add(culture.Name, new XmlResourceSet(culture));
                }
            }

            // return the correct resource set
            return (XmlResourceSet)this.ResourceSets[culture.Name];
        }

        public void Dispose()
        {
            // Releases every cached XmlResourceSet.
            this.ReleaseAllResources();

            GC.SuppressFinalize(this);
        }
    }
}
