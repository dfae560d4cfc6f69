using System;

namespace Ralbevel.Exceptions
{
    /// <summary>
    /// Thrown when a component the program needs, a COM engine or a data file, cannot be found or
    /// created. The action says how far the report may go to repair it.
    /// </summary>
    public class MissingComponentException : Exception
    {
        private ActionType action;

        public MissingComponentException(string component, ActionType action = ActionType.Nothing)
            : base("Missing component: " + component)
        {
            this.action = action;
        }

        public ActionType Action
        {
            get { return action; }
        }
    }
}
