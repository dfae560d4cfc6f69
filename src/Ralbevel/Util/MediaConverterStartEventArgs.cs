/*
 * Event data for a media converter start notification; it carries no values.
 */
using System;

namespace Ralbevel.Util
{
    public class MediaConverterStartEventArgs : EventArgs
    {
        public MediaConverterStartEventArgs()
        {

        }        
    }
}
