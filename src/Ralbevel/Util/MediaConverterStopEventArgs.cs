/*
 * Event data for a media converter stop notification, holding an integer result code that is set
 * once in the constructor and is read-only afterwards.
 */
using System;

namespace Ralbevel.Util
{
    public class MediaConverterStopEventArgs : EventArgs
    {
        private int result_code;

        public MediaConverterStopEventArgs(int resultcode)
        {
            result_code = resultcode;
        }

        public int ResultCode
        {
            get { return result_code; }
        }
    }
}
