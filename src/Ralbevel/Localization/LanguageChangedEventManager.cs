using System;
using System.Windows;

namespace Ralbevel.Localization
{
    /// <summary>
    /// Event manager for language changes
    /// </summary>
    public class LanguageChangedEventManager : WeakEventManager
    {
        /// <summary>
        /// Adds the listener.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="listener">The listener.</param>
        public static void AddListener(TranslationManager source, IWeakEventListener listener)
        {
            // Listeners are held weakly. StartListening runs when the first listener for a source
            // is added.
            CurrentManager.ProtectedAddListener(source, listener);
        }

        /// <summary>
        /// Removes the listener.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="listener">The listener.</param>
        public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// Called when [language changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // Forwards the event to every live listener registered for the sender.
            DeliverEvent(sender, e);
        }

        /// <summary>
        /// Start listening for the event on the given source.
        /// </summary>
        /// <param name="source">The source.</param>
        protected override void StartListening(object source)
        {
            var tm = (TranslationManager)source;
            // Each source gets one strong handler, which belongs to this manager; the listeners
            // themselves stay weakly referenced.
            tm.LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// Stop listening for the event on the given source.
        /// </summary>
        /// <param name="source">The source.</param>
        protected override void StopListening(object source)
        {
            var tm = (TranslationManager)source;
            tm.LanguageChanged -= OnLanguageChanged;
        }

        /// <summary>
        /// Gets the current LanguageChangedEventManager.
        /// </summary>
        /// <value>The current manager.</value>
        private static LanguageChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(LanguageChangedEventManager);
                // WPF keeps one manager of each type per thread. It is created and registered on
                // first use.
                var manager = (LanguageChangedEventManager)GetCurrentManager(managerType);

                if (manager == null)
                {
                    manager = new LanguageChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
