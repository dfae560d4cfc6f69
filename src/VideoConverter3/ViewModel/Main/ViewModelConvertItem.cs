namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// What a file, a DVD title and a DVD chapter in the video list share: the check that chooses
    /// it for conversion, its cuts and its conversion state.
    /// </summary>
    internal abstract class ViewModelConvertItem : ViewModelBase {

        #region variables

        private bool? _isChecked;
        private bool _isConverting;
        private double _convertProgress;
        #endregion

        #region properties

        /// <summary>
        /// Cut points in seconds; 0 converts the whole item.
        /// </summary>
        public double StartCut { get; set; }
        public double StopCut { get; set; }

        #region ischecked

        /// <summary>
        /// 
        /// </summary>
        public bool? IsChecked {
            get {
                return _isChecked;
            }
            set {
                _isChecked = value;

                OnPropertyChanged( "IsChecked" );
            }
        }
        #endregion ischecked

        #region isconverting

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
        #endregion isconverting

        #region convertprogress

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public double ConvertProgress {
            get {
                return _convertProgress;
            }
            set {
                _convertProgress = value;

                OnPropertyChanged( "ConvertProgress" );
            }
        }
        #endregion convertprogress

        #endregion properties---------------------------------------------------------------------------------------
    }// class
}// namespace
