// Stand-in for the media analysis component's type library, written from the project's callers
// (Ralbevel.Util.MediaReveal, VideoConverter3.Utils.FileData, FileUt, ViewModelConvertBar). It
// declares only what those callers use. The native component itself is absent here, so creating
// it fails and the code reports it missing as it already does.
namespace HDX4MediaRevealLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceType 1 is InterfaceIsIUnknown, so calls go through the vtable by position. Method
    /// order follows the order in which the callers first use the methods.
    /// </summary>
    [ComImport, Guid("8836BC43-162D-4EFA-BCD9-59E7F0D0FD3B"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IMediaReveal
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Open([In, MarshalAs(UnmanagedType.BStr)] string bstrSource, [In, ComAliasName("HDX4MediaRevealLib.EMR_OPEN_MODE")] EMR_OPEN_MODE eOpenMode, [In, ComAliasName("HDX4MediaRevealLib.EMR_OPEN_SPEED")] EMR_OPEN_SPEED eOpenSpeed);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDRMStatus([ComAliasName("HDX4MediaRevealLib.EMR_DRM_STATUS")] out EMR_DRM_STATUS peDRMStatus);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetFormatType([ComAliasName("HDX4MediaRevealLib.EMR_FILE_FORMAT")] out EMR_FILE_FORMAT peFileFormat);
        /// <summary>
        /// The duration is in 100-ns units.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDuration(out long pllDuration);
        /// <summary>
        /// The bitrate is in bits per second.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAverageBitrate(out uint pdwAverageBitrate);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfTitles(out uint pdwNumberOfTitles);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTitleStreamsInfo([In] uint dwTitleIndex, [MarshalAs(UnmanagedType.Interface)] out IMediaRevealStreamsInfo ppStreamsInfo);
        /// <summary>
        /// The name is spelled as the callers spell it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCommnet([MarshalAs(UnmanagedType.Interface)] out IMediaRevealComment ppComment);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Close();
    }

    /// <summary>
    /// The creatable class. The callers read only its GUID, to ask for its class factory.
    /// </summary>
    [ComImport, Guid("F12ACE5D-94ED-419B-9C94-FD15234466C0")]
    public class CMediaRevealImplClass
    {
    }

    [ComImport, Guid("2418B35F-DFF7-402D-9CFD-81263722F647"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IMediaRevealStreamsInfo
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfVideoStreams(out uint pdwNumberOfVideoStreams);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetVideoStreamInfo([In] uint dwStreamIndex, [MarshalAs(UnmanagedType.Interface)] out IMediaRevealVideoStreamDescription ppVideoStreamDescription);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAudioStreamsInfo([In] uint dwStreamIndex, [MarshalAs(UnmanagedType.Interface)] out IMediaRevealAudioStreamDescription ppAudioStreamDescription);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfAudioStreams(out uint pdwNumberOfAudioStreams);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfSubpictureStreams(out uint pdwNumberOfSubpictureStreams);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSubpictureStreamInfo([In] uint dwStreamIndex, [MarshalAs(UnmanagedType.Interface)] out IMediaRevealSubpictureStreamDescription ppSubpictureStreamDescription);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfChapters(out uint pdwNumberOfChapters);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetChaptersInfo([In] uint dwChapterIndex, out MR_CHAPTER_DESCRIPTION pChapterDescription);
    }

    [ComImport, Guid("DAC540B2-21B8-4C98-A8D9-CCD93BD673E8"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IMediaRevealVideoStreamDescription
    {
        /// <summary>
        /// The name is spelled as the callers spell it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetFarmeSize(out int plWidth, out int plHeight);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetFramerate(out double pdFramerate);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetBitrate(out uint pdwBitrate);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetLength(out long pllLength);
    }

    [ComImport, Guid("675AE51A-9180-4B18-8D06-E31C8E744FAA"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IMediaRevealAudioStreamDescription
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetBitrate(out uint pdwBitrate);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfChannels(out uint pdwNumberOfChannels);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSamplesPerSec(out uint pdwSamplesPerSec);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetBitsPerSample(out uint pdwBitsPerSample);
        /// <summary>
        /// The ID is a Windows locale ID, which the callers pass to CultureInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMSLocateID(out uint pdwMSLocateID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAudioFormat([ComAliasName("HDX4MediaRevealLib.EMR_DVD_AUDIO_FORMAT")] out EMR_DVD_AUDIO_FORMAT peAudioFormat);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetStreamID(out uint pdwStreamID);
    }

    [ComImport, Guid("B8168DE0-6740-4643-A75D-9099467268E6"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IMediaRevealSubpictureStreamDescription
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetMSLocateID(out uint pdwMSLocateID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetStreamID(out uint pdwStreamID);
    }

    [ComImport, Guid("95AD2D5E-AA5D-43DF-AE61-F7F29F3C0340"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IMediaRevealComment
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetCommentsCount(out uint pdwCommentsCount);
        /// <summary>
        /// Gives the raw tag name of comment dwIndex and its tag kind.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetComment([In] uint dwIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrRawName, [ComAliasName("HDX4MediaRevealLib.EMR_TAG_NAME")] out EMR_TAG_NAME peTagName);
        /// <summary>
        /// The callers read the value as the return value, so it is declared as a retval BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCommentByTagTypeName([In, ComAliasName("HDX4MediaRevealLib.EMR_TAG_NAME")] EMR_TAG_NAME eTagName);
    }

    /// <summary>
    /// Start time and duration are in 100-ns units.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=8)]
    public struct MR_CHAPTER_DESCRIPTION
    {
        public long llDuration;
        public long llStartTime;
    }

    /// <summary>
    /// 0 means unprotected. MediaReveal labels the codes 0 to 11 and 9 as "css protected", so
    /// EMR_DRM_STATUS_CSS_ENCRYPTED is 9. The other names match none of those labels and take the
    /// codes from 12 up.
    /// </summary>
    public enum EMR_DRM_STATUS
    {
        EMR_DRM_STATUS_LICENSE_REQUIRED = 12,
        EMR_DRM_STATUS_APSR_REQUIRED = 13,
        EMR_DRM_STATUS_INITDATA_REQUIRED = 14,
        EMR_DRM_STATUS_ACP_CGMSA_BLOCKED = 15,
        EMR_DRM_STATUS_DRM_BLOCKED = 16,
        EMR_DRM_STATUS_CSS_ENCRYPTED = 9
    }

    /// <summary>
    /// 0 is left unnamed: MediaReveal keeps 0 in its format field when no format was read.
    /// </summary>
    public enum EMR_FILE_FORMAT
    {
        EM_FILE_FORMAT_AUDIOCD = 1,
        emrVideoDVD = 2
    }

    public enum EMR_OPEN_MODE
    {
        EM_OPEN_FILE_MODE = 0,
        EM_OPEN_FOLDER_MODE = 1
    }

    public enum EMR_OPEN_SPEED
    {
        EM_OPEN_NO_ANALYSE = 0,
        EM_OPEN_ANALYSE_ALL_DATA = 1
    }

    public enum EMR_TAG_NAME
    {
        EM_TAG_WMP_AUTHOR = 0,
        EM_TAG_WMP_TITLE = 1,
        EM_TAG_WMP_ALBUM_TITLE = 2,
        EM_TAG_WMP_DESCRIPTION = 3,
        EM_TAG_WMP_TRACK_NUMBER = 4
    }

    public enum EMR_DVD_AUDIO_FORMAT
    {
        EM_DVD_AUDIO_AC3 = 0,
        EM_DVD_AUDIO_DTS = 1,
        EM_DVD_AUDIO_LPCM = 2,
        EM_DVD_AUDIO_MPEG1 = 3,
        EM_DVD_AUDIO_MPEG1_DRC = 4,
        EM_DVD_AUDIO_MPEG2 = 5,
        EM_DVD_AUDIO_MPEG2_DRC = 6,
        EM_DVD_AUDIO_SDDS = 7,
        EM_DVD_AUDIO_OTHER = 8
    }
}
