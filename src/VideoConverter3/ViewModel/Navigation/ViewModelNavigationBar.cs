using System.Collections.ObjectModel;

namespace VideoConverter3.ViewModel.Navigation {
    internal class ViewModelNavigationBar : ViewModelBase {

        #region variables

        private ObservableCollection<ViewModelNavigationButton> _observableList;
        #endregion

        #region constructor

        /// <summary>
        /// One button per profile category. CategorysIds and Categorys are built by the same loop,
        /// so the same index gives an id and its translated text.
        /// </summary>
        public ViewModelNavigationBar() {
            _observableList = new ObservableCollection<ViewModelNavigationButton>();

            ObservableCollection<string> categorysIds = VideoProfileManager.CategorysIds;
            ObservableCollection<string> categorys = VideoProfileManager.Categorys;
            for( int i = 0; i < categorysIds.Count; i++ ) {
                _observableList.Add( new ViewModelNavigationButton( categorys[i], categorysIds[i] ) );
            }
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        /// <summary>
        /// The buttons of the bar, in category order.
        /// </summary>
        public ObservableCollection<ViewModelNavigationButton> ObservableList {
            get {
                return _observableList;
            }
        }

        #endregion properties---------------------------------------------------------------------------------------
    }
}
