/*
 * Wraps a standard ResourceManager over a named resource base in the given assembly, and Translate
 * looks a key up for the calling thread's UI culture. Reading Languages throws
 * NotSupportedException, so any code that reads the language list through this provider, such as
 * the CurrentLanguage setter, gets that exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Ralbevel.Localization
{
    /// <summary>
    /// Localisation from a resource file
    /// </summary>
    /// <seealso cref="ITranslationProvider" />
    public class ResxTranslationProvider : ITranslationProvider
    {
        private readonly ResourceManager _resourceManager;

        public ResxTranslationProvider(string baseName, Assembly assembly)
        {
            _resourceManager = new ResourceManager(baseName, assembly);
        }

        public object Translate(string key)
        {
            return _resourceManager.GetString(key);
        }

        public IList<CultureInfo> Languages
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
