using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace Ralbevel.Exceptions
{
    /// <summary>
    /// Reports an exception that reached the top of the program: the whole exception is traced and
    /// its message is shown to the user.
    /// </summary>
    public class EMExceptionReporter
    {
        public EMExceptionReporter(Exception exception)
        {
            Trace.WriteLine(exception.ToString(), "Ralbevel.Exceptions.EMExceptionReporter");

            MessageBox.Show(exception.Message,
                            Assembly.GetExecutingAssembly().GetName().Name,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
        }
    }
}
