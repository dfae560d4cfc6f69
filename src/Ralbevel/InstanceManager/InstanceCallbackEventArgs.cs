using System;

namespace Ralbevel.InstanceManager
{
    /// <summary>
    /// Passed to the first copy's callback when a later copy of the program starts.
    /// </summary>
    public class InstanceCallbackEventArgs : EventArgs
    {
    }
}
