namespace VideoConverter3.ViewModel.Navigation {
    internal class ViewModelNavigationButton : ViewModelBase {

        #region variables

        private string _text;
        private ViewModelNavigationSub _navigationSub;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        /// <param name="text">The translated category the button shows.</param>
        /// <param name="categoryId">The category id whose profiles the submenu lists.</param>
        public ViewModelNavigationButton( string text, string categoryId ) {
            _text = text;
            _navigationSub = new ViewModelNavigationSub( categoryId );
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        /// <summary>
        /// 
        /// </summary>
        public string Text {
            get {
                return _text;
            }
        }

        /// <summary>
        /// The submenu NavigationButton shows in its popup.
        /// </summary>
        public ViewModelNavigationSub NavigationSub {
            get {
                return _navigationSub;
            }
        }

        #endregion properties---------------------------------------------------------------------------------------
    }
}
