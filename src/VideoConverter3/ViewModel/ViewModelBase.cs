using System.ComponentModel;

namespace VideoConverter3.ViewModel {
    /// <summary>
    /// Base of the view models: raises PropertyChanged. It names no WPF type, so view models that
    /// derive from it can be loaded without WPF.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged {

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name tells the views that every property has changed.
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged( string propertyName ) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null ) {
                handler( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }// void

        #endregion INotifyPropertyChanged
    }// class
}// namespace
