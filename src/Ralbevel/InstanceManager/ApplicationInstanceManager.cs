using System;
using System.Threading;

namespace Ralbevel.InstanceManager
{
    /// <summary>
    /// Keeps one copy of a program running. The first copy owns a named event; a later copy signals
    /// it, which runs the first copy's callback, and is told to end.
    /// </summary>
    public static class ApplicationInstanceManager
    {
        /// <summary>
        /// Held for the life of the process, so the name stays taken while the first copy runs.
        /// </summary>
        private static EventWaitHandle instanceEvent;

        /// <summary>
        /// Returns true for the first copy. For any later copy it signals the first one and returns
        /// false; the callback runs in the first copy on a thread-pool thread.
        /// </summary>
        public static bool CreateSingleInstance(string name, EventHandler<InstanceCallbackEventArgs> callback)
        {
            bool createdNew;
            EventWaitHandle handle = new EventWaitHandle(false, EventResetMode.AutoReset, Environment.MachineName + "-" + name, out createdNew);

            if (!createdNew)
            {
                handle.Set();
                handle.Close();
                return false;
            }

            instanceEvent = handle;
            ThreadPool.RegisterWaitForSingleObject(instanceEvent, (state, timedOut) =>
            {
                if (callback != null)
                {
                    callback(null, new InstanceCallbackEventArgs());
                }
            }, null, Timeout.Infinite, false);

            return true;
        }
    }
}
