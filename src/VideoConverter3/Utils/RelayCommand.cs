using System;
using System.Windows.Input;

namespace VideoConverter3.Utils {
    /// <summary>
    /// A command that calls the given delegates.
    /// </summary>
    public class RelayCommand : ICommand {

        #region variables

        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        #endregion

        #region constructor

        /// <summary>
        /// Without a can-execute delegate the command can always execute.
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        public RelayCommand( Action<object> execute, Predicate<object> canExecute = null ) {
            _execute = execute;
            _canExecute = canExecute;
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region ICommand

        /// <summary>
        /// WPF asks again whenever it suggests a requery (focus, input), so the buttons follow the
        /// list without being told.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add {
                CommandManager.RequerySuggested += value;
            }
            remove {
                CommandManager.RequerySuggested -= value;
            }
        }

        public bool CanExecute( object parameter ) {
            if( _canExecute == null ) {
                return true;
            }

            return _canExecute( parameter );
        }

        public void Execute( object parameter ) {
            _execute( parameter );
        }

        #endregion ICommand
    }// class
}// namespace
