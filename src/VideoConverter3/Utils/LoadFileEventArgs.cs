/*
 * Carries one file's loading progress: the file, its position in a total count, any error and a
 * bitmap.
 */
using System;
using System.Windows.Media.Imaging;

namespace VideoConverter3.Utils
{
    class LoadFileEventArgs : EventArgs
    {
        public FileData File;

        public int Count;

        public int Current;

        public Exception Exeption;

        public bool Error;

        public BitmapSource BitmapImage;
    }
}
