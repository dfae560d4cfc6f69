using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ralbevel.Localization
{
    /// <summary>
    /// Markup Extension for Translations
    /// </summary>
    public class TranslateExtension : MarkupExtension
    {
        private string _key;

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateExtension"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public TranslateExtension(string key)
        {
            _key = key;
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        [ConstructorArgument("key")]
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        /// <summary>
        /// Returns an object that is set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The metadata default of IsInDesignModeProperty is true only inside the designer. It
            // is copied to the shared manager on each use so that providers and readers pick
            // design-time sources.
            var bDesignmode = (Boolean)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
            if (!bDesignmode)
            {
                TranslationManager.Instance.IsInDesignMode = false; 
            }
            else
            {
                TranslationManager.Instance.IsInDesignMode = true;
            }
            // Get the translation for the key
            var translationBinding = new Binding("Value")
            {
                Source = new TranslationData(_key)
            };

            // Returns a binding to a new TranslationData instead of a fixed string, so the text
            // follows later language changes.
            return translationBinding.ProvideValue(serviceProvider);
        }
    }
}
