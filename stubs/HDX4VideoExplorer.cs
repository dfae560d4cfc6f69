// Stand-in for the thumbnail component's type library, written from the project's callers
// (VideoExplorer.VideoThumbnail, HDX4VideoExplorerLoader). It declares only what those callers
// use. The native component itself is absent here, so creating it fails and the code reports it
// missing as it already does.
namespace HDX4VideoExplorer
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceType 1 is InterfaceIsIUnknown, so calls go through the vtable by position. Method
    /// order follows the order in which the callers first use the methods.
    /// </summary>
    [ComImport, Guid("C0519665-4CC3-4D61-96A3-790A58552E10"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IHDX4VideoExplorer
    {
        /// <summary>
        /// lTitle -1 means a plain video file rather than a DVD title.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetThumbnail([In, MarshalAs(UnmanagedType.BStr)] string bstrVideoFileName, [In] int lTitle, [In] double dTime, [In] int lWidth, [In] int lHeight, [In, ComAliasName("HDX4VideoExplorer.EHDX4DSBCPixelFormat")] EHDX4DSBCPixelFormat ePixelFormat, [MarshalAs(UnmanagedType.Interface)] out IHDX4Thumbnail ppThumbnail);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveThumbnail([In, MarshalAs(UnmanagedType.BStr)] string bstrVideoFileName, [In] int lTitle, [In] double dTime, [In] int lWidth, [In] int lHeight, [In, ComAliasName("HDX4VideoExplorer.EHDX4DSBCImageFileFormat")] EHDX4DSBCImageFileFormat eFileFormat, [In] int lQuality, [In, MarshalAs(UnmanagedType.BStr)] string bstrThumbnailFileName);
    }

    [ComImport, Guid("B1EA6A47-65A9-4FC8-A6DB-BA703BC97E61"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IHDX4Thumbnail
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSize(out int plWidth, out int plHeight);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDataLineProperties(out int plDataLineOffset, out int plDataLineSize);
        /// <summary>
        /// Copies lSize bytes of row lLine into the buffer that starts at pbyData.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDataLine([In] int lLine, ref byte pbyData, [In] int lSize);
    }

    /// <summary>
    /// The creatable class. The callers read only its GUID, to ask for its class factory.
    /// </summary>
    [ComImport, Guid("55C54B9C-AD16-493A-ABA7-507D9CCA43DE")]
    public class HDX4VideoExplorerClass
    {
    }

    public enum EHDX4DSBCPixelFormat
    {
        eDSBCPixelFormat_BGR32 = 0,
        eDSBCPixelFormat_BGR24 = 1
    }

    public enum EHDX4DSBCImageFileFormat
    {
        eDSBCImageFileFormat_JPEG = 0
    }
}
