/*
 * A contract for looking up a translated object by key and listing the cultures a provider offers.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Ralbevel.Localization
{
    public interface ITranslationProvider
    {
        object Translate(string key);

        IList<CultureInfo> Languages { get; }
    }
}
