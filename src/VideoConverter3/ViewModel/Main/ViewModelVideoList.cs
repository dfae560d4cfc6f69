/*
 * Holds the files and DVDs loaded so far and a flag for whether a conversion is running. The
 * collection is created once and has no setter, so items are added and removed through it, and its
 * change events update the bound list.
 */
using System.Collections.ObjectModel;

namespace VideoConverter3.ViewModel.Main {
    internal class ViewModelVideoList : ViewModelBase {

        #region variables

        private ObservableCollection<ViewModelVideo> _videos;
        /// <summary>
        /// The setter raises PropertyChanged on every set, even when the value stays the same.
        /// </summary>
        private bool _isConverting;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        public ViewModelVideoList() {
            _videos = new ObservableCollection<ViewModelVideo>();
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        /// <summary>
        /// The files and DVDs loaded so far.
        /// </summary>
        public ObservableCollection<ViewModelVideo> Videos {
            get {
                return _videos;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool IsConverting {
            get {
                return _isConverting;
            }
            set {
                _isConverting = value;

                OnPropertyChanged( "IsConverting" );
            }
        }

        #endregion properties---------------------------------------------------------------------------------------
    }// class
}// namespace
