/*
 * Shows the manager's language list as a WPF collection view whose current item starts at the
 * active language. Picking another item writes it back to TranslationManager.CurrentLanguage,
 * which checks and applies it.
 */
using System.ComponentModel;
using System.Windows.Data;

namespace Ralbevel.Localization
{
    public class LanguageViewModel
    {
        public ICollectionView Languages
        {
            get;
            private set;
        }

        public LanguageViewModel()
        {
            this.Languages = CollectionViewSource.GetDefaultView(TranslationManager.Instance.Languages);
            // The selection is moved before the CurrentChanged handler is attached, so setting the
            // first item does not write the language back.
            this.Languages.MoveCurrentTo(TranslationManager.Instance.CurrentLanguage);

            this.Languages.CurrentChanged += (s, e) =>
            {
                TranslationManager.Instance.CurrentLanguage = (System.Globalization.CultureInfo)this.Languages.CurrentItem;
            };
        }

    }
}
