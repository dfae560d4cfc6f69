// A stand-in for the conversion component's type library, written from the callers (001's interop
// file and Ralbevel.Util.MediaConverter). The native engine is absent here: only the declarations
// the callers name are given. The GUIDs of the two classes and of the notification interface are
// not known and were generated fresh; the enums and the pixel struct hold no members because no
// caller names any.
namespace HDX4MediaConverter2
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public enum EBEProcessingFilterType
    {
    }

    public enum EBEProcessingStreamType
    {
    }

    public enum EBEPFStabilisationMode
    {
    }

    public enum EBEPFStabilisationStrength
    {
    }

    public enum EBEPFRotationMode
    {
    }

    public enum EBEPFRotationPlacingMode
    {
    }

    /// <summary>
    /// The native layout is not known, so no field is declared. Nothing passes a pixel yet.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct EBEPFImageRGBPixel
    {
    }

    /// <summary>
    /// The job class as the type library import gives it: the interface carries the GUID of
    /// IHDX4MediaConverterJob, and new CHDX4MediaConverterJobImpl() creates the class below.
    /// </summary>
    [ComImport, Guid("1C0AC99E-CD7E-45F6-81C1-7BEEFE9BF8C1"), CoClass(typeof(CHDX4MediaConverterJobImplClass))]
    public interface CHDX4MediaConverterJobImpl : IHDX4MediaConverterJob
    {
    }

    [ComImport, Guid("0FB99D0F-8736-4BC8-90C0-8FC357C6572B"), ClassInterface((short) 0), TypeLibType((short) 2)]
    public class CHDX4MediaConverterJobImplClass
    {
    }

    /// <summary>
    /// The engine class, in the same form over IHDX4MediaConverter. Creating it throws while the
    /// engine is not registered.
    /// </summary>
    [ComImport, Guid("132513A3-83EE-4420-AEBC-D47580902FDD"), CoClass(typeof(CHDX4MediaConverterClass))]
    public interface CHDX4MediaConverter : IHDX4MediaConverter
    {
    }

    [ComImport, Guid("DD930473-FD8B-4F83-83FA-ED03A7AED876"), ClassInterface((short) 0), TypeLibType((short) 2)]
    public class CHDX4MediaConverterClass
    {
    }

    /// <summary>
    /// The notifications the engine sends to a sink connected through its connection point. The
    /// progress values come in the order of MediaConverterProgressEventArgs' constructor.
    /// </summary>
    [ComImport, Guid("22D889A4-8265-4581-B5CB-BB025E749CA5"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IHDX4MediaConverterNotify
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnStart();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnStop([In] int lResultCode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnProgress([In] int lJobsProgress, [In] int lJobProgress, [In] int lSegmentProgress, [In] int lJobNumber, [In] int lJobsCount, [In] long llDestFileSize, [In] long llFullDestSize, [In, MarshalAs(UnmanagedType.BStr)] string bstrcDestFileName, [In, MarshalAs(UnmanagedType.BStr)] string bstrSourceFileName, [In] int bIsMediaFile, [In] int bIsDVD, [In] int lPassIndex, [In] int lTotalPassNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnError([In] int lErrorCode, [In, MarshalAs(UnmanagedType.BStr)] string bstrErrorText);
    }
}
