using System;
using System.ComponentModel;
using System.Windows;

namespace Ralbevel.Localization
{
    /// <summary>
    /// Represents a single translatable data item.
    /// </summary>
    public class TranslationData : IWeakEventListener, INotifyPropertyChanged, IDisposable
    {
        private string _key;

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationData"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public TranslationData(string key)
        {
            // This is a weak subscription: the shared TranslationManager does not keep this object
            // alive, so per-binding instances can be collected without Dispose.
            _key = key;

            // subscribe to the global event manager for language change events
            LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="TranslationData"/> is reclaimed by garbage collection.
        /// </summary>
        ~TranslationData()
        {
            // The finalizer does not remove the listener; the weak event manager discards
            // listeners that have been collected.
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                LanguageChangedEventManager.RemoveListener(TranslationManager.Instance, this);
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // tell the GC that the Finalize process no longer needs to be run for this object.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Gets the value (translation).
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                // The value is resolved on every read, so after a language change the binding
                // receives text in the new culture.
                return TranslationManager.Instance.Translate(_key);
            }
            // Present so that two-way bindings can attach; assigned values are discarded.
            set
            {
                // Do nothing
            }
        }

        #region IWeakEventListener Members

        /// <summary>
        /// Receives events from the centralized event manager.
        /// </summary>
        /// <param name="managerType">The type of the <see cref="WeakEventManager"/> calling this method.</param>
        /// <param name="sender">Object that originated the event.</param>
        /// <param name="e">Event data.</param>
        /// <returns>
        /// true if the listener handled the event. It is considered an error by the <see cref="WeakEventManager"/> handling in WPF to register a listener for an event that the listener does not handle. Regardless, the method should return false if it receives an event that it does not recognize or handle.
        /// </returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(LanguageChangedEventManager))
            {
                OnLanguageChanged(sender, e);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets called when the language manager changes the language
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // Raising PropertyChanged for "Value" makes WPF read Value again, which picks up the
            // new culture.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when the value of a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
