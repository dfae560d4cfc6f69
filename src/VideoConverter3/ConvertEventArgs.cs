using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Threading;

namespace VideoConverter3
{
    /// <summary>
    /// Carries a conversion event to the view: the job and its place among all jobs, the progress
    /// in percent, and the error or result code.
    /// </summary>
    class ConvertEventArgs : EventArgs
    {
        public Dispatcher Dispatcher;

        public CultureInfo CurrentCulture;

        public IFileDataConvert FileDataConvert;

        public int UniqueIdentifier;

        public int Files;

        public int CurrentFile;

        public string File;

        public string OutputFile;

        public double FileProgress;

        public double Progress;

        public int ErrorCode;

        public string ErrorMsg;

        public int ResultCode;

        public IList<int> FileIdentifiers;
    }
}
