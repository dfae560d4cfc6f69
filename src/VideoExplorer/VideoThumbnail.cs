/*
 * Produces thumbnails of video files through a COM video explorer object obtained from
 * HDX4VideoExplorerLoader at construction. Every method rejects negative times and returns false
 * when that object could not be created. GetThumbnail and GetThumbnailDVD return the raw COM
 * thumbnail. GetThumbnailBitmap copies its pixel rows into a frozen WPF BitmapSource, and
 * SaveThumbnail writes an image file directly. The requested size is 320x240 and the pixel format
 * is BGR32.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VideoExplorer
{
    /// <summary>
    /// Helper class for generating thumbnails from a video file.
    /// A video explorer COM object is needed to extract the thumbnails
    /// </summary>
    class VideoThumbnail
    {
        /// <summary>
        /// Keeps the loader, and with it the cached COM object, reachable for as long as this
        /// instance is.
        /// </summary>
        private HDX4VideoExplorerLoader m_oVideoExplorerLoader = null;
        private HDX4VideoExplorer.IHDX4VideoExplorer m_oHDX4VideoExplorer = null;
        //the pixel format of the resulting thumbnail
        private HDX4VideoExplorer.EHDX4DSBCPixelFormat m_ePixelFormat = HDX4VideoExplorer.EHDX4DSBCPixelFormat.eDSBCPixelFormat_BGR32;
        //--------------------------------------------------------------------------
        private int m_lWidth = 320;
        /// <summary>
        /// This is the requested size; GetThumbnailBitmap reads the actual size back from the
        /// thumbnail with GetSize.
        /// </summary>
        private int m_lHeight = 240;
        //--------------------------------------------------------------------------
        private HDX4VideoExplorer.EHDX4DSBCImageFileFormat m_eFileFormat = HDX4VideoExplorer.EHDX4DSBCImageFileFormat.eDSBCImageFileFormat_JPEG;

        //--- Constructor -----------------------------------------------------
        public VideoThumbnail()
        {
            try
            {
                // Passing true makes the loader force a garbage collection. Any failure here, such
                // as missing COM registration or a license error, is swallowed and leaves
                // m_oHDX4VideoExplorer null, which every method checks.
                m_oVideoExplorerLoader = new HDX4VideoExplorerLoader(true);
                m_oHDX4VideoExplorer = m_oVideoExplorerLoader.GetHDX4VideoExplorer();
            }
            catch
            {
            }
        }
        ~VideoThumbnail()
        {
        }
        //-------------------------------------------------------------------------
        public bool GetThumbnail(string sVideoFileName, double dTime, out HDX4VideoExplorer.IHDX4Thumbnail oHDX4Thumbnail)
        {
            oHDX4Thumbnail = null;

            if (dTime < 0.0)
                return false;
            if (m_oHDX4VideoExplorer == null)
                return false;

            // Passes -1 as the title, where the DVD variant passes iTitle. There is no try block,
            // so a COMException reaches the caller.
            m_oHDX4VideoExplorer.GetThumbnail(sVideoFileName, -1, dTime, m_lWidth, m_lHeight, m_ePixelFormat, out oHDX4Thumbnail);

            return true;
        }
        //-------------------------------------------------------------------------
        public bool GetThumbnailDVD(string sVideoFileName, int iTitle, double dTime, out HDX4VideoExplorer.IHDX4Thumbnail oHDX4Thumbnail)
        {
            oHDX4Thumbnail = null;

            if (dTime < 0.0)
                return false;
            if (m_oHDX4VideoExplorer == null)
                return false;

            try
            {
                m_oHDX4VideoExplorer.GetThumbnail(sVideoFileName, iTitle, dTime, m_lWidth, m_lHeight, m_ePixelFormat, out oHDX4Thumbnail);
            }
            catch
            {
                return false;
            }
            
            return true;
        }
        //-------------------------------------------------------------------------
        public bool GetThumbnailBitmap(string sVideoFileName, int iTitle, double dTime, out BitmapSource biThumbnail)
        {
            biThumbnail = null;

            if (dTime < 0.0)
                return false;
            if (m_oHDX4VideoExplorer == null)
                return false;

            HDX4VideoExplorer.IHDX4Thumbnail oHDX4Thumbnail = null;
            try
            {
                m_oHDX4VideoExplorer.GetThumbnail(sVideoFileName, iTitle, dTime, m_lWidth, m_lHeight, m_ePixelFormat, out oHDX4Thumbnail);

            }
            catch (System.Runtime.InteropServices.COMException)
            {
                throw;
            }

            //Determine the size of the thumbnail
            int iWidth = -1;
            int iHeight = -1;
            oHDX4Thumbnail.GetSize(out iWidth, out iHeight);
            int iBitsPerPixel = 32;
            if (m_ePixelFormat == HDX4VideoExplorer.EHDX4DSBCPixelFormat.eDSBCPixelFormat_BGR24)
                iBitsPerPixel = 24;
            if (m_ePixelFormat == HDX4VideoExplorer.EHDX4DSBCPixelFormat.eDSBCPixelFormat_BGR32)
                iBitsPerPixel = 32;
            //Read line by line
            byte[] bydata = new byte[(iWidth * (iBitsPerPixel/8))];
            System.IO.MemoryStream oStream = new System.IO.MemoryStream();
            int iDataLineOffset = -1;
            int iDataLineSize = -1;
            oHDX4Thumbnail.GetDataLineProperties(out iDataLineOffset, out iDataLineSize);
            // Reads row indexes from iHeight-1 down to 0 and appends each one, so the stream holds
            // the rows in reverse index order. With height 240, row 239 is written first.
            for (int i = 1; i <= iHeight; i++)
            {
                try
                {
                    // Passing ref bydata[0] hands the native call the address of the array's first
                    // element, and the call fills that row buffer.
                    oHDX4Thumbnail.GetDataLine(iHeight - i, ref bydata[0], iWidth * (iBitsPerPixel/8));
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    throw;
                }
                oStream.Write(bydata, 0, iWidth * (iBitsPerPixel / 8));
            }
            //
            byte[] bys = oStream.ToArray();
            //Read Header
            PixelFormat ePixelFormat = System.Windows.Media.PixelFormats.Bgr32;
            if (m_ePixelFormat == HDX4VideoExplorer.EHDX4DSBCPixelFormat.eDSBCPixelFormat_BGR24)
                ePixelFormat = System.Windows.Media.PixelFormats.Bgr24;
            if (m_ePixelFormat == HDX4VideoExplorer.EHDX4DSBCPixelFormat.eDSBCPixelFormat_BGR32)
                ePixelFormat = System.Windows.Media.PixelFormats.Bgr32;
            //
            int iWidthPixels = iWidth;
            int iHeightPixels = iHeight;
            // (320 * 32 + 7) / 8 = 1280, which equals the row length written above, so the byte
            // array has no padding per row. For Bgr24 at width 321 it gives 963 = 321 * 3.
            int iStride = (iWidthPixels * ePixelFormat.BitsPerPixel + 7) / 8;
            //create bitmap
            BitmapSource biBitmapResult = BitmapSource.Create(iWidthPixels, iHeightPixels, 96d, 96d
                                                , ePixelFormat, null, bys, iStride);
            // A frozen bitmap is immutable and can be used from threads other than the one that
            // created it.
            biBitmapResult.Freeze();
            //
            biThumbnail = biBitmapResult;

            return true;
        }
        //-------------------------------------------------------------------------
        public bool SaveThumbnail(string sVideoFileName, double dTime, string sThumbnailFileName)
        {
            if (dTime < 0.0)
                return false;
            if (m_oHDX4VideoExplorer == null)
                return false;

            // Writes the file in the configured format (JPEG) at the requested size. There is no
            // try block, so COM errors reach the caller.
            m_oHDX4VideoExplorer.SaveThumbnail(sVideoFileName, -1, dTime, m_lWidth, m_lHeight, m_eFileFormat, 90, sThumbnailFileName);

            return true;
        }
    }
}
