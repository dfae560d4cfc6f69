/*
 * Wraps an in-process COM media analysis component and turns what it reports about a media file, a
 * video DVD folder or an audio CD into display strings, numbers and list items. The constructor
 * gets the component once through its licensing class factory, using a key built from the
 * factory's request key. Every analysis method then reuses that single instance: it opens a path,
 * queries it and closes it again. AnalyzeFile and AnalyzeAudioFile write their results into the
 * public fields, which ResetAll clears first, while AnalyzeVideoDVD and AnalyzeAudioCD return a
 * collection of list items. Many component calls sit in empty catch blocks, so a failed query
 * leaves a zero, empty or fallback value and later queries still run.
 */
using System;
using System.Runtime.InteropServices;
using HDX4MediaRevealLib;

namespace Ralbevel.Util
{
    /// <summary>
    /// Every public analysis method works through the one instance in oMediaReveal, so one call's
    /// Open and Close pair has to finish before the next call opens another path on the same
    /// object.
    /// </summary>
    public class MediaReveal
    {
        /// <summary>
        /// Created once in InitializeMediaReveal by CreateInstanceLic and reopened for each
        /// analyzed path; the methods copy the reference into a local before use.
        /// </summary>
        private HDX4MediaRevealLib.IMediaReveal   oMediaReveal;

        /// <summary>
        /// Zero-padded hours, minutes and seconds, joined by " : " in AnalyzeFile and by ":" in
        /// AnalyzeAudioFile; empty when no positive duration is reported.
        /// </summary>
        public string   sFileDuration;
        /// <summary>
        /// Whole seconds, not ticks: the reported tick count is divided by TimeSpan.TicksPerSecond
        /// before it is stored, so any sub-second part is dropped.
        /// </summary>
        public Int64    lFileDuration;
        /// <summary>
        /// Average bitrate in kbps, which is the component value divided by 1000 with integer
        /// truncation; the string carries a " kbps" suffix or is empty.
        /// </summary>
        public string   sFileBitrate;
        public int      iFileBitrate;
        /// <summary>
        /// Video bitrate in kbps, "-" when none is reported, unless AnalyzeFile derives it from the
        /// file and audio bitrates.
        /// </summary>
        public string   sVideoBitrate;
        public UInt32   iVideoBitrate;
        /// <summary>
        /// Audio bitrate in kbps; AnalyzeFile shows "-" when it is missing, and AnalyzeAudioFile
        /// shows an empty string.
        /// </summary>
        public string   sAudioBitrate;
        public UInt32   iAudioBitrate;
        /// <summary>
        /// The label covers only some channel counts; any other positive count gives an empty
        /// label, while iChannels still holds the number.
        /// </summary>
        public string   sChannels;
        public int      iChannels;
        /// <summary>
        /// Samples per second as reported, with a " Hz" suffix on the string.
        /// </summary>
        public string   sSampleRate;
        public int      iSampleRate;
        public string   sBitsPerSample;
        public int      iBitsPerSample;
        /// <summary>
        /// Width and height joined by " x ", set only when both are positive.
        /// </summary>
        public string   sScreenSize;
        public int      iWidth;
        public int      iHeight;
        /// <summary>
        /// Three decimals plus " fps"; null when the framerate is not positive.
        /// </summary>
        public string   sFramerate;
        public Double   dFramerate;

        /// <summary>
        /// Tag values from the component's comment list with NUL characters removed; each one stays
        /// null when the file has no matching tag.
        /// </summary>
        public string   sMetaArtist;
        public string   sMetaTitle;
        public string   sMetaAlbum;
        public string   sMetaComment;
        public string   sMetaTrackNo;

        /// <summary>
        /// Label chosen from the raw status in AnalyzeFile; "-" for zero or for an unknown code.
        /// </summary>
        public string   sDRM;
        /// <summary>
        /// Raw DRM status; zero is the value that AnalyzeFile labels "-" and IsDRM reports as
        /// false.
        /// </summary>
        public EMR_DRM_STATUS drm;
        /// <summary>
        /// True only when the first title of the file last passed to AnalyzeFile reports at least
        /// one video stream.
        /// </summary>
        public bool     bHasVideoStream;
        /// <summary>
        /// ResetAll does not clear this field, so it keeps the previous value when GetFormatType
        /// fails; AnalyzeAudioFile sets it to the audio CD value outright.
        /// </summary>
        public EMR_FILE_FORMAT format;

        #region CreateInstanceLic
        /// <summary>
        /// Context flags for CoGetClassObject. Flags is needed because the combined members below
        /// are bitwise ORs of the single bits; only CLSCTX_INPROC_SERVER is passed here, so the
        /// component has to be available as an in-process server.
        /// </summary>
        [Flags]
        private enum CLSCTX : uint //defined in wtypes.h
        {
          CLSCTX_INPROC_SERVER            = 0x1,
          CLSCTX_INPROC_HANDLER           = 0x2,
          CLSCTX_LOCAL_SERVER             = 0x4,
          CLSCTX_INPROC_SERVER16          = 0x8,
          CLSCTX_REMOTE_SERVER            = 0x10,
          CLSCTX_INPROC_HANDLER16         = 0x20,
          CLSCTX_RESERVED1                = 0x40,
          CLSCTX_RESERVED2                = 0x80,
          CLSCTX_RESERVED3                = 0x100,
          CLSCTX_RESERVED4                = 0x200,
          CLSCTX_NO_CODE_DOWNLOAD         = 0x400,
          CLSCTX_RESERVED5                = 0x800,
          CLSCTX_NO_CUSTOM_MARSHAL        = 0x1000,
          CLSCTX_ENABLE_CODE_DOWNLOAD     = 0x2000,
          CLSCTX_NO_FAILURE_LOG           = 0x4000,
          CLSCTX_DISABLE_AAA              = 0x8000,
          CLSCTX_ENABLE_AAA               = 0x10000,
          CLSCTX_FROM_DEFAULT_CONTEXT     = 0x20000,
          /// <summary>
          /// Worked values: CLSCTX_INPROC is 0x1 | 0x2 = 0x3, CLSCTX_SERVER is 0x1 | 0x4 | 0x10 =
          /// 0x15, and CLSCTX_ALL adds 0x2 to that to give 0x17.
          /// </summary>
          CLSCTX_INPROC                   = CLSCTX_INPROC_SERVER|CLSCTX_INPROC_HANDLER,
          CLSCTX_SERVER                   = CLSCTX_INPROC_SERVER|CLSCTX_LOCAL_SERVER|CLSCTX_REMOTE_SERVER,
          CLSCTX_ALL                      = CLSCTX_SERVER|CLSCTX_INPROC_HANDLER
        }

        /// <summary>
        /// Managed declaration of the licensing class factory. With InterfaceIsIUnknown, calls are
        /// bound by vtable slot position after the IUnknown methods, so reordering or removing
        /// members would call the wrong native method.
        /// </summary>
        [ComImport, Guid("B196B28F-BAB4-101A-B69C-00AA00341D07"), //this interface ID is defined in OLE headers
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IClassFactory2
        {
            /// <summary>
            /// Declared so that the later methods keep their slot positions; this class calls only
            /// RequestLicKey and CreateInstanceLic.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Interface)]
            object CreateInstance([In, MarshalAs(UnmanagedType.Interface)] object unused, //outer IUnknown, 
                                  [In, MarshalAs(UnmanagedType.LPStruct)] Guid iid);
            void LockServer(int fLock);
            /// <summary>
            /// Occupies its slot in the vtable order; not called in this class.
            /// </summary>
            IntPtr GetLicInfo();

            /// <summary>
            /// Returns the factory's runtime request key as a BSTR, which InitializeMediaReveal
            /// mixes into the license key.
            /// </summary>
            [return: MarshalAs(UnmanagedType.BStr)]
            string RequestLicKey([In, MarshalAs(UnmanagedType.U4)] int reserved);

            /// <summary>
            /// Creates the component with a license key string; both object arguments are passed
            /// null here, so the instance is not aggregated.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Interface)]
            object CreateInstanceLic([In, MarshalAs(UnmanagedType.Interface)] object pUnkOuter,
                                     [In, MarshalAs(UnmanagedType.Interface)] object pUnkReserved,
                                     [In, MarshalAs(UnmanagedType.LPStruct)] Guid iid,
                                     [In, MarshalAs(UnmanagedType.BStr)] string bstrKey);
        }
        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception and makes the trailing
        /// interface pointer the return value, so a class that cannot be obtained throws from the
        /// constructor.
        /// </summary>
        [DllImport("ole32.dll", SetLastError = false, ExactSpelling = true, PreserveSig = false,
                                CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Interface)]
        private static extern Object CoGetClassObject(
                                [In, MarshalAs(UnmanagedType.LPStruct)]Guid rclsid,
                                CLSCTX dwClsContext,
                                IntPtr pServerInfo,
                                [In, MarshalAs(UnmanagedType.LPStruct)]Guid riid
                                );
        #endregion

        //constructor
        public MediaReveal()
        {
            // Nothing here catches, so a failure in CoGetClassObject or in the factory calls
            // propagates out of the constructor.
            InitializeMediaReveal();
        }

        private void InitializeMediaReveal()
        {
            string sRqKey = null;
            string sLic = null;
            string sLicKey = null;
            int iLicLen = 0;
            int iRqKeyLen = 0;
            IClassFactory2 oCF2 = null;

            // Position in the request key while the loop below cycles through it.
            int iRqPos = 0;
            //Create class (new format using CreateInstanceLic method)
            // via CoGetClassObject thru CLSCTX_INPROC_SERVER
            oCF2 = CoGetClassObject(typeof(HDX4MediaRevealLib.CMediaRevealImplClass).GUID,
                                    CLSCTX.CLSCTX_INPROC_SERVER, IntPtr.Zero,
                                    typeof(IClassFactory2).GUID) as IClassFactory2;

            // The request key comes from the factory at run time, so the final key string depends
            // on what the factory returns.
            sRqKey = oCF2.RequestLicKey(0);
            sLic = @"<MEDIAREVEAL_LICENSE_KEY>";
            iLicLen = sLic.Length;
            iRqKeyLen = sRqKey.Length;
            // Must start empty because the loop only appends to it.
            sLicKey = "";
            iRqPos = 0;

            // Interleaves the two strings one character at a time: each license character is
            // followed by the next request-key character, and the loop wraps to the start of the
            // request key when it runs out. For a license "ABC" and a request key "xy" the result
            // is "AxByCx". The output is twice the license length, and the request key must be
            // non-empty for Substring to succeed.
            for (int i = 0; i < iLicLen; i++)
            {
                sLicKey += sLic.Substring(i, 1);

                // Wraps the index so that a request key shorter than the license is reused from
                // its first character.
                if (iRqPos >= iRqKeyLen)
                {
                    iRqPos = 0;
                }
                sLicKey += sRqKey.Substring(iRqPos, 1);

                iRqPos++;
            }
            // The as-cast yields null instead of throwing if the returned object does not
            // implement IMediaReveal.
            oMediaReveal = oCF2.CreateInstanceLic(null, null,
                                                   typeof(HDX4MediaRevealLib.IMediaReveal).GUID,
                                                   sLicKey) as HDX4MediaRevealLib.IMediaReveal;
        }

        /// <summary>
        /// Clears every result field except format.
        /// </summary>
        private void ResetAll()
        {
            sFileDuration = null; lFileDuration = 0;
            sFileBitrate = null; iFileBitrate = 0;
            sVideoBitrate = null; iVideoBitrate = 0;
            sAudioBitrate = null; iAudioBitrate = 0;
            sChannels = null; iChannels = 0;
            sSampleRate = null; iSampleRate = 0;
            sBitsPerSample = null; iBitsPerSample = 0;
            sScreenSize = null; iWidth = 0; iHeight = 0;
            sFramerate = null; dFramerate = 0;

            sMetaArtist = null;
            sMetaTitle = null;
            sMetaAlbum = null;
            sMetaComment = null;
            sMetaTrackNo = null;

            sDRM = null;
            // Zero is the status that AnalyzeFile labels "-" and IsDRM reports as false.
            drm = (EMR_DRM_STATUS)0;
            bHasVideoStream = false;
        }

        /// <summary>
        /// Opens the file without analysis, reads the DRM status and closes again, without touching
        /// any field. Any nonzero status returns true, including the codes AnalyzeFile labels
        /// "free", so true means the component reported some DRM scheme. If Open or GetDRMStatus
        /// throws, the status stays zero and the result is false.
        /// </summary>
        public bool IsDRM(string inputfile)
        {
            IMediaReveal oMediaReveal2 = oMediaReveal;

            try // hack
            {
                // A failed Open is ignored, so the method still tries the status query and the
                // Close.
                oMediaReveal2.Open(inputfile, EMR_OPEN_MODE.EM_OPEN_FILE_MODE,
                                              EMR_OPEN_SPEED.EM_OPEN_NO_ANALYSE);
            }catch{}

            EMR_DRM_STATUS DRMstatus = (EMR_DRM_STATUS)0;
            
            try // hack
            {
                oMediaReveal2.GetDRMStatus(out DRMstatus);
            }
            catch { }

            try
            {
                // Close is attempted whatever happened before, and a failure here is ignored as
                // well.
                oMediaReveal2.Close();
            }
            catch { }

            if (DRMstatus == (EMR_DRM_STATUS)0)
                return false;

            return true;
        }

        /// <summary>
        /// Opens the file with full analysis and fills the public fields from the container, from
        /// the first title's first video stream and first audio stream, and from the tag list, then
        /// closes. Each query has its own try block, so one failing query leaves its field at the
        /// reset or fallback value while the rest still run.
        /// </summary>
        public void AnalyzeFile(string inputfile)
        {
            // Must come first because some fields below, such as bHasVideoStream, are set only on
            // success and would otherwise keep the previous file's values.
            ResetAll();
            IMediaReveal oMediaReveal2 = oMediaReveal;

            try
            {
                oMediaReveal2.Open(inputfile, EMR_OPEN_MODE.EM_OPEN_FILE_MODE, 
                                   EMR_OPEN_SPEED.EM_OPEN_ANALYSE_ALL_DATA);
            }
            catch (Exception)
            { 
            }

            // Starts at zero so that a failed query falls through to the "-" label below.
            EMR_DRM_STATUS DRMstatus = (EMR_DRM_STATUS)0;
            try
            {
                oMediaReveal2.GetDRMStatus(out DRMstatus);
                drm = DRMstatus;
            }
            catch { }

            // When GetFormatType throws, format keeps whatever the previous analysis stored,
            // because ResetAll leaves it alone.
            EMR_FILE_FORMAT ff;
            try
            {
                oMediaReveal2.GetFormatType(out ff);
                format = ff;
            }
            catch { }

            // Maps the raw codes 0 to 11 to labels. Codes 1 to 10 come in pairs, a protected and a
            // free code for each scheme, and 11 is a region code; any other code gets "-", as zero
            // does.
            if (DRMstatus == (EMR_DRM_STATUS)0)
                sDRM = "-";
            else if (DRMstatus == (EMR_DRM_STATUS)1)
                sDRM = "iTunes protected";
            else if (DRMstatus == (EMR_DRM_STATUS)2)
                sDRM = "iTunes free";
            else if (DRMstatus == (EMR_DRM_STATUS)3)
                sDRM = "WMF 9 protected";
            else if (DRMstatus == (EMR_DRM_STATUS)4)
                sDRM = "WMF 9 free";
            else if (DRMstatus == (EMR_DRM_STATUS)5)
                sDRM = "WMF 10 protected";
            else if (DRMstatus == (EMR_DRM_STATUS)6)
                sDRM = "WMF 10 free";
            else if (DRMstatus == (EMR_DRM_STATUS)7)
                sDRM = "DivX6 protected";
            else if (DRMstatus == (EMR_DRM_STATUS)8)
                sDRM = "DivX6 free";
            else if (DRMstatus == (EMR_DRM_STATUS)9)
                sDRM = "css protected";
            else if (DRMstatus == (EMR_DRM_STATUS)10)
                sDRM = "css free";
            else if (DRMstatus == (EMR_DRM_STATUS)11)
                sDRM = "css region";
            else
                sDRM = "-";

            // duration
            Int64 lDuration = 0;
            try
            {
                oMediaReveal2.GetDuration(out lDuration);
            }
            catch { }

            // Converts ticks to whole seconds, then splits them into hours, minutes and seconds.
            // For 55,000,000,000 ticks this gives 5,500 seconds, then 91 minutes with 40 seconds
            // left, then 1 hour with 31 minutes left, so the text is "01 : 31 : 40". A positive
            // value under one second gives "00 : 00 : 00" and a stored duration of 0.
            if (lDuration > 0)
            {
                lDuration /= TimeSpan.TicksPerSecond;

                int seconds = (int)lDuration;
                int minutes = seconds / 60;
                seconds = seconds % 60;

                int hours = minutes / 60;
                minutes = minutes % 60;

                String hh;
                String mm;
                String ss;
                hh = string.Format("{0:D2}", hours);
                mm = string.Format("{0:D2}", minutes);
                ss = string.Format("{0:D2}", seconds);
                string duration = hh + " : " + mm + " : " + ss;


                sFileDuration = duration;
                // Stored in seconds, after the division above.
                lFileDuration = lDuration;
            }

            else
            {
                sFileDuration = "";
                lFileDuration = 0;
            }

            //bitrates
            UInt32 iFBitrate = 0;
            try
            {
                oMediaReveal2.GetAverageBitrate(out iFBitrate);
            }
            catch { }

            // Integer division truncates, so a reported 128,999 becomes 128 kbps, and anything
            // under 1,000 becomes 0 and is shown as empty.
            iFBitrate /= 1000;

            if (iFBitrate > 0)
            {
                sFileBitrate = iFBitrate.ToString() + " kbps";
                iFileBitrate = (int)iFBitrate;
            }

            else
            {
                sFileBitrate = "";
                iFileBitrate = 0;
            }
            //media stream

            //getTitlestreamInfo
            UInt32 iTitlenumber = 0;
            try
            {
                oMediaReveal2.GetNumberOfTitles(out iTitlenumber);
            }
            catch (Exception)
            { 
            }
            IMediaRevealStreamsInfo streamInfo = null;
            try
            {
                // All later video and audio queries go through this streamInfo. If this call
                // fails, those queries throw on null inside their own catch blocks and their
                // fields keep the fallbacks.
                oMediaReveal2.GetTitleStreamsInfo(0, out streamInfo); //0 = 1st Title 
                UInt32 ivid = 0; 
                streamInfo.GetNumberOfVideoStreams(out ivid);
                // ResetAll cleared bHasVideoStream, so it is true only for this file's video.
                if (ivid > 0)
                    bHasVideoStream = true;                
            }
            catch (Exception)
            {              
            }
            IMediaRevealVideoStreamDescription videoInfo = null;
            try
            {
                // Only video stream 0 is read; without it videoInfo stays null, and the size,
                // framerate and bitrate queries fall back to zero.
                streamInfo.GetVideoStreamInfo(0, out videoInfo);  //0
            }
            catch (Exception)
            { 
            }

            //video screensize
            int w = 0, h = 0;
            try
            {
                videoInfo.GetFarmeSize(out w, out h);
            }
            catch { }

            // Both dimensions must be positive; if only one is reported, both are cleared.
            if (w > 0 && h > 0)
            {
                sScreenSize = w.ToString() + " x " + h.ToString();
                iWidth = w;
                iHeight = h;
            }

            else
            {
                sScreenSize = "";
                iWidth = 0;
                iHeight = 0;
            }

            //framerate
            dFramerate = 0;
            try
            {
                videoInfo.GetFramerate(out dFramerate);
            }
            catch { }

            //video bitrate
            iVideoBitrate = 0;
            try
            {
                videoInfo.GetBitrate(out iVideoBitrate);
            }
            catch { }

            // The kbps conversion happens only for a positive value. The "-" is provisional: the
            // derivation after the audio queries can replace it.
            if (iVideoBitrate > 0)
            {
                iVideoBitrate /= 1000;
                sVideoBitrate = iVideoBitrate.ToString() + " kbps";
            }

            else
                sVideoBitrate = "-";

            // Reset here so that a framerate that is not positive leaves null rather than a
            // formatted zero.
            sFramerate = null;

            if (dFramerate > 0)
            {
                // Three decimals, so 23.976024 becomes "23.976 fps"; the decimal separator follows
                // the current culture.
                sFramerate = string.Format("{0:F3}", dFramerate);
                sFramerate += " fps";
            }

            //audio stream
            IMediaRevealAudioStreamDescription audioInfo = null;
            try
            {
                // Audio stream 0 of the first title; if this call fails, audioInfo stays null and
                // every audio field falls back.
                streamInfo.GetAudioStreamsInfo(0, out audioInfo);  //0
            }
            catch (Exception)
            { 
            }

            //audio bitrate
            iAudioBitrate = 0;
            try
            {
                audioInfo.GetBitrate(out iAudioBitrate);
            }
            catch { }

            // Converted to kbps before formatting; the video bitrate derivation below relies on
            // this value being in kbps.
            if (iAudioBitrate > 0)
            {
                iAudioBitrate /= 1000;
                sAudioBitrate = iAudioBitrate.ToString() + " kbps";
            }

            else
                sAudioBitrate = "-";

            //audio channels
            UInt32 iAchannel = 0;
            try
            {
                audioInfo.GetNumberOfChannels(out iAchannel);
            }
            catch { }

            // Only counts 1 to 6 get a label, with three channels shown as a 2.1 layout and six as
            // 5.1. Higher counts keep their number in iChannels but get an empty label.
            if (iAchannel > 0)
            {
                if (iAchannel == 1)
                    sChannels = "1 (Mono)";
                else if (iAchannel == 2)
                    sChannels = "2 (Stereo)";
                else if (iAchannel == 3)
                    sChannels = "2.1 (Stereo)";
                else if (iAchannel == 4)
                    sChannels = "4 (Quadro)";
                else if (iAchannel == 5)
                    sChannels = "5 (Surround)";
                else if (iAchannel == 6)
                    sChannels = "5.1 (Surround)";
                else
                    sChannels = "";

                iChannels = (int)iAchannel;
            }
            else
            {
                sChannels = "";
                iChannels = 0;
            }

            //sample rate
            UInt32 iSampleRatex = 0;
            try
            {
                audioInfo.GetSamplesPerSec(out iSampleRatex); 
            }
            catch { }

            if (iSampleRatex > 0)
            {
                // Raw samples per second, so 44100 gives "44100 Hz".
                sSampleRate = iSampleRatex.ToString() + " Hz";
                iSampleRate = (int)iSampleRatex;
            }

            else
            {
                sSampleRate = "";
                iSampleRate = 0;
            }

            //bits per sample
            UInt32 iBitsPerSamplex = 0;
            try
            {
                audioInfo.GetBitsPerSample(out iBitsPerSamplex);
            }
            catch { }

            if (iBitsPerSamplex > 0)
            {
                // Plain number with no unit suffix, unlike the other strings.
                sBitsPerSample = iBitsPerSamplex.ToString();
                iBitsPerSample = (int)iBitsPerSamplex;
            }

            else
            {
                sBitsPerSample = "";
                iBitsPerSample = 0;
            }

            // If no video bitrate was reported, it is derived as file bitrate minus audio bitrate,
            // both already in kbps. For example 1500 − 128 gives "1372 kbps". This runs after the
            // "-" assignment and replaces it, unless the audio takes the whole file bitrate.
            if(iVideoBitrate == 0 && iFileBitrate > iAudioBitrate)
            {
                // The condition makes the difference positive before the cast to an unsigned
                // value.
                iVideoBitrate = (UInt32)(iFileBitrate - iAudioBitrate);
                sVideoBitrate = iVideoBitrate.ToString() + " kbps";
            }

            // Cleared again so that the tag loop's null checks start fresh for this file.
            sMetaArtist = null;
            sMetaTitle = null;
            sMetaAlbum = null;
            sMetaComment = null;
            sMetaTrackNo = null;

            //metadata tag

            try
            {
                IMediaRevealComment oComment;
                // Reads through the field rather than the local copy, which holds the same
                // reference.
                oMediaReveal.GetCommnet(out oComment);

                UInt32 iCCount;
                oComment.GetCommentsCount(out iCCount);

                EMR_TAG_NAME eTag;
                string rawString;

                // Each entry's name is compared case-insensitively against artist or author,
                // title, album, comment and track, and the value is then fetched by tag type. A
                // tag of the matching EM_TAG_WMP_* type is taken only while the field is still
                // null, while any other tag type for that name always overwrites. So, whatever the
                // order, a later tag of another type replaces an EM_TAG_WMP_* value, but an
                // EM_TAG_WMP_* tag never replaces an earlier value. A throw anywhere ends the
                // whole loop and keeps the values read so far.
                for (UInt32 i = 0; i < iCCount; i++)
                {
                    // rawString is the entry's name, used only for matching; the stored value
                    // comes from GetCommentByTagTypeName.
                    oComment.GetComment(i, out rawString, out eTag);

                    if (rawString.ToLower().Equals("artist") ||
                        rawString.ToLower().Equals("author"))
                    {
                        if (eTag != EMR_TAG_NAME.EM_TAG_WMP_AUTHOR ||
                            sMetaArtist == null)
                        {
                            sMetaArtist = oComment.GetCommentByTagTypeName(eTag).Replace("\0", "");
                        }
                    }

                    else if (rawString.ToLower().Equals("title"))
                    {
                        if (eTag != EMR_TAG_NAME.EM_TAG_WMP_TITLE ||
                            sMetaTitle == null)
                        {
                            sMetaTitle = oComment.GetCommentByTagTypeName(eTag).Replace("\0", "");
                        }
                    }

                    else if (rawString.ToLower().Equals("album"))
                    {
                        if (eTag != EMR_TAG_NAME.EM_TAG_WMP_ALBUM_TITLE ||
                            sMetaAlbum == null)
                        {
                            sMetaAlbum = oComment.GetCommentByTagTypeName(eTag).Replace("\0", "");
                        }
                    }

                    else if (rawString.ToLower().Equals("comment"))
                    {
                        if (eTag != EMR_TAG_NAME.EM_TAG_WMP_DESCRIPTION ||
                            sMetaComment == null)
                        {
                            sMetaComment = oComment.GetCommentByTagTypeName(eTag).Replace("\0", "");
                        }
                    }

                    else if (rawString.ToLower().Equals("track"))
                    {
                        if (eTag != EMR_TAG_NAME.EM_TAG_WMP_TRACK_NUMBER ||
                            sMetaTrackNo == null)
                        {
                            sMetaTrackNo = oComment.GetCommentByTagTypeName(eTag).Replace("\0", "");
                        }
                    }
                }
            }
            
            catch { }

            try
            {
                // Close runs after all queries, and a failure here is ignored.
                oMediaReveal2.Close();
            }
            catch { }
        }

        /// <summary>
        /// Opens a DVD video folder and returns, in title order, one item per title followed by one
        /// hidden item per chapter of that title. Only a failed Open is caught, and it returns
        /// null; the later component calls have no try blocks, so a failure in any of them
        /// propagates to the caller.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VideoDVDListData.VideoDVDListItem> AnalyzeVideoDVD(string folder)
        {
            // Clears the per-file fields, although drm is the only field this method writes.
            ResetAll();
            //analyze file
            IMediaReveal oMediaReveal2 = oMediaReveal;
            
            try
            {
                oMediaReveal2.Open(folder, EMR_OPEN_MODE.EM_OPEN_FOLDER_MODE, 
                                           EMR_OPEN_SPEED.EM_OPEN_NO_ANALYSE);
            }
            catch
            {
              // Null, not an empty collection, signals that the folder could not be opened.
              return null;
            }

            // Written straight into the drm field; the returned items do not use it.
            oMediaReveal2.GetDRMStatus(out drm);

            UInt32 iTitlenumber = 0;
            oMediaReveal2.GetNumberOfTitles(out iTitlenumber);

            Int64 lLongestTitle = 0;

            System.Collections.ObjectModel.ObservableCollection<VideoDVDListData.VideoDVDListItem> vCollection;
            vCollection = new System.Collections.ObjectModel.ObservableCollection<VideoDVDListData.VideoDVDListItem>();

            // The component numbers titles from zero, while the item names count them from one.
            for (int i = 0; i < (int)iTitlenumber; i++)
            {
                //getTitlestreamInfo
                IMediaRevealStreamsInfo streamInfo = null;
                oMediaReveal2.GetTitleStreamsInfo((uint)i, out streamInfo);

                IMediaRevealVideoStreamDescription videoInfo = null;
                streamInfo.GetVideoStreamInfo(0, out videoInfo);  //0

                Int64 lTdur = 0;
                // Title length in ticks; it feeds both the item's duration fields and the
                // formatted text.
                videoInfo.GetLength(out lTdur);

                //framerate
                double dFrmrate = 0;
                videoInfo.GetFramerate(out dFrmrate);
                
                // Not rounded as in AnalyzeFile: the default double formatting in the current
                // culture is used, so 25 gives "25 fps" and there is no fixed number of decimals.
                string frmrate = dFrmrate.ToString() + " fps";
                
                //video size
                int vx = 0, vy = 0;
                videoInfo.GetFarmeSize(out vx, out vy);

                // Formatted even when the size is zero, unlike AnalyzeFile.
                string vsize = vx.ToString() + " x " + vy.ToString();

                //audio streams

                int iSelectLang = 0;
                // Each list starts with a "-" entry whose ID is -1, so list position z + 1 holds
                // audio stream z and position 0 is the placeholder.
                var languages = new System.Collections.ArrayList();
                languages.Add("-");
                var languageIDs = new System.Collections.ArrayList();
                languageIDs.Add(-1);
                UInt32 iAudioStream;
                streamInfo.GetNumberOfAudioStreams(out iAudioStream);

                for (UInt32 z = 0; z < iAudioStream; z++)
                {
                    IMediaRevealAudioStreamDescription audioInfo = null;
                    streamInfo.GetAudioStreamsInfo(z, out audioInfo);

                    UInt32 iMSLocateID; //cultureID
                    audioInfo.GetMSLocateID(out iMSLocateID);

                    string sCulture = "";
                    System.Globalization.CultureInfo oCult = null;
                    try
                    {
                        // The stream's locale ID is turned into a CultureInfo for its display
                        // name; an ID that CultureInfo rejects throws, and the name stays empty.
                        oCult = new System.Globalization.CultureInfo((int)iMSLocateID);
                        sCulture = oCult.DisplayName;

                        // When the culture's KeyboardLayoutId equals the thread culture's LCID,
                        // this stream becomes the selected one. A later matching stream replaces
                        // an earlier one.
                        if (oCult.KeyboardLayoutId == System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                        {
                            iSelectLang = (int)(z + 1);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // If the first stream did not match, it is selected at position 1 as a
                    // default, and a later match still replaces it. With no audio streams the
                    // selection stays 0, the placeholder.
                    if (z == 0 && iSelectLang == 0)
                    {
                        iSelectLang = (int)(z + 1);
                    }

                    EMR_DVD_AUDIO_FORMAT eAF;
                    audioInfo.GetAudioFormat(out eAF);
                    string sFormat = "";

                    // EM_DVD_AUDIO_OTHER and any value not listed leave the format empty.
                    switch (eAF)
                    {
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_AC3:
                            sFormat = "AC3";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_DTS:
                            sFormat = "DTS";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_LPCM:
                            sFormat = "LPCM";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_MPEG1:
                            sFormat = "MPEG1";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_MPEG1_DRC:
                            sFormat = "MPEG1 DRC";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_MPEG2:
                            sFormat = "MPEG2";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_MPEG2_DRC:
                            sFormat = "MPEG2 DRC";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_SDDS:
                            sFormat = "SDDS";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EM_DVD_AUDIO_OTHER:
                            sFormat = "";
                            break;
                    }

                    UInt32 lChannels;
                    audioInfo.GetNumberOfChannels(out lChannels);

                    // The entry joins the culture name, the format and the channel count, so
                    // "English", AC3 and 6 channels give "English AC3 (6)". With an unknown
                    // culture and format it becomes "  (2)".
                    sCulture = sCulture + " " + sFormat + " (" + lChannels + ")";

                    languages.Add(sCulture);
                    UInt32 iStreamID = 0;
                    audioInfo.GetStreamID(out iStreamID);
                    // IDs go into a parallel list with the same positions as languages, so index n
                    // in one list matches index n in the other.
                    languageIDs.Add((int)iStreamID);
                }

                //sub picture streams
                var subpictures = new System.Collections.ArrayList();
                // Uses the same placeholder scheme as the language lists, but no subpicture
                // selection is computed for DVD items.
                subpictures.Add("-");
                var subpictureIDs = new System.Collections.ArrayList();
                subpictureIDs.Add(-1);

                UInt32 iSubPStream;
                streamInfo.GetNumberOfSubpictureStreams(out iSubPStream);

                for (UInt32 z = 0; z < iSubPStream; z++)
                {
                    IMediaRevealSubpictureStreamDescription subInfo = null;
                    streamInfo.GetSubpictureStreamInfo(z, out subInfo);

                    UInt32 iMSLocateID; //cultureID
                    subInfo.GetMSLocateID(out iMSLocateID);

                    string sCulture = "";
                    System.Globalization.CultureInfo oCult = null;
                    try
                    {
                        oCult = new System.Globalization.CultureInfo((int)iMSLocateID);
                        sCulture = oCult.DisplayName;
                    }
                    catch (Exception)
                    {
                    }

                    subpictures.Add(sCulture);
                    UInt32 iStreamID = 0;
                    subInfo.GetStreamID(out iStreamID);
                    subpictureIDs.Add((int)iStreamID);
                }

                //drive info
                string sName = folder;
                System.IO.DriveInfo oDri = new System.IO.DriveInfo(sName);
                string volLabel = null;

                // On an optical drive the volume label names the disc. Otherwise the name comes
                // from the directory two levels above the path, so
                // D:\Films\MyDisc\VIDEO_TS\VIDEO_TS.IFO gives "MyDisc". The path must lie at least
                // two levels below a root, or Parent returns null and reading Name throws.
                if (oDri.DriveType == System.IO.DriveType.CDRom)
                {
                    volLabel = oDri.VolumeLabel;
                }

                else
                {
                    System.IO.DirectoryInfo oDi = new System.IO.DirectoryInfo(sName);
                    oDi = oDi.Parent; //VIDEO_TS
                    oDi = oDi.Parent; //AnyDVD
                    volLabel = oDi.Name;
                }

                VideoDVDListData.VideoDVDListItem oVID;
                oVID = new VideoDVDListData.VideoDVDListItem();

                // Names count titles from one, so i = 2 gives "MyDisc Title 3", while iTitle keeps
                // the zero-based index.
                oVID.FileName = volLabel + " Title " + (i + 1).ToString();
                oVID.MetaTitle = volLabel; //collumn header

                string dur = "";
                // TimeSpan.ToString gives "hh:mm:ss", so 5,500 seconds gives "01:31:40"; past 24
                // hours it adds a day part.
                if (lTdur > 0)
                    dur = new TimeSpan(0, 0, (int)(lTdur / TimeSpan.TicksPerSecond)).ToString();

                oVID.lDuration = lTdur;
                oVID.FileDuration = dur;
                // For title items, Duration holds the tick count unchanged.
                oVID.Duration = lTdur;
                oVID.FileLink = folder;
                oVID.iTitle = i;
                UInt32 iChapterCount;
                streamInfo.GetNumberOfChapters(out iChapterCount);
                oVID.iNumberOfChapters = (int)iChapterCount;
                // -1 marks a whole-title item, while chapter items carry their zero-based chapter
                // index.
                oVID.iChapter = -1;
                oVID.IsSelected = true;

                // The title and all of its chapters share the same list instances, so a change to
                // one item's lists is seen by the others.
                oVID.ColLanguages = languages;
                oVID.ColSubpictures = subpictures;
                oVID.iSelectedLanguage = iSelectLang;
                oVID.ColLanguageIDs = languageIDs;
                oVID.ColSubpictureIDs = subpictureIDs;

                oVID.FileScreensize = vsize;
                oVID.FileFramerate = frmrate;
                oVID.lStartTime = 0;
                oVID.lDuration = lTdur;

                // Only title items get "+"; chapter items leave TitleNode unset.
                oVID.TitleNode = "+";
                oVID.IsSelected = false;
                vCollection.Add(oVID);

                if (lTdur > lLongestTitle)
                    lLongestTitle = lTdur;

                UInt32 iCount;

                streamInfo.GetNumberOfChapters(out iCount);
                for (UInt32 j = 0; j < iCount; j++)
                {
                    MR_CHAPTER_DESCRIPTION oChapter;
                    streamInfo.GetChaptersInfo(j, out oChapter);

                    VideoDVDListData.VideoDVDListItem oVPC;
                    oVPC = new VideoDVDListData.VideoDVDListItem();

                    oVPC.FileName = volLabel + " Title " + (i + 1) + " - Chapter " + (int)(j + 1);
                    oVPC.FileLink = folder;
                    oVPC.MetaTitle = volLabel; //collumn header

                    string durCh = "";
                    if (oChapter.llDuration > 0)
                        durCh = new TimeSpan(0, 0, (int)(oChapter.llDuration / TimeSpan.TicksPerSecond)).ToString(); //mediareveal

                    oVPC.FileDuration = durCh;
                    // For chapter items, Duration is in seconds as a double, the ticks divided by
                    // 10,000,000, so 30,000,000 ticks give 3.0.
                    oVPC.Duration = oChapter.llDuration/10000000.0;
                    oVPC.iTitle = i;
                    oVPC.iNumberOfChapters = 0;
                    oVPC.iChapter = (int)j;
                    oVPC.IsSelected = true;

                    oVPC.ColLanguages = languages;
                    oVPC.ColSubpictures = subpictures;
                    oVPC.iSelectedLanguage = iSelectLang;
                    oVPC.ColLanguageIDs = languageIDs;
                    oVPC.ColSubpictureIDs = subpictureIDs;

                    oVPC.FileScreensize = vsize;
                    oVPC.FileFramerate = frmrate;
                    // Start time and duration are kept in component ticks for each chapter item.
                    oVPC.lStartTime = oChapter.llStartTime;
                    oVPC.lDuration = oChapter.llDuration;

                    //hide all child chapters from view
                    oVPC.IsSelected = false;
                    oVPC.Visibility = System.Windows.Visibility.Collapsed;
                    vCollection.Add(oVPC);
                }
            }

            try
            {
                oMediaReveal2.Close();
            }
            catch { }
            // Empty when the folder reports no titles.
            return vCollection;
        }

        /// <summary>
        /// Builds one visible item per track for i from 0 to trackCount - 1, reading each track's
        /// duration from chapter i of the first title. trackCount comes from the caller and is not
        /// checked against the component. A failed Open is swallowed and the method carries on.
        /// ResetAll is not called, but drm is overwritten on every pass.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VideoDVDListData.VideoDVDListItem> AnalyzeAudioCD(string folder,
                                                int trackCount)
        {
            //analyze file
            IMediaReveal oMediaReveal2 = oMediaReveal;

            try
            {
                oMediaReveal2.Open(folder, EMR_OPEN_MODE.EM_OPEN_FOLDER_MODE,
                                           EMR_OPEN_SPEED.EM_OPEN_NO_ANALYSE);
            }
            catch
            {
            }
            
            

            System.Collections.ObjectModel.ObservableCollection<VideoDVDListData.VideoDVDListItem> vCollection;
            vCollection = new System.Collections.ObjectModel.ObservableCollection<VideoDVDListData.VideoDVDListItem>();

            //getTitlestreamInfo
            IMediaRevealStreamsInfo streamInfo = null;
            // Not wrapped, so a failure here propagates to the caller.
            oMediaReveal2.GetTitleStreamsInfo(0, out streamInfo);

            //get dvd label
            string volLabel = null;

            System.IO.DriveInfo oDri = new System.IO.DriveInfo(folder);

            if (oDri.DriveType == System.IO.DriveType.CDRom)
            {
                volLabel = oDri.VolumeLabel;
            }

            else
            {
                // Names the disc from two levels up, as for DVDs, with AUDIO_TS as the first
                // parent.
                System.IO.DirectoryInfo oDi = new System.IO.DirectoryInfo(folder);
                oDi = oDi.Parent; //AUDIO_TS
                oDi = oDi.Parent; //AnyDVD
                volLabel = oDi.Name;
            }

            //end volume label

            for (int i = 0; i < trackCount; i++)
            {
                VideoDVDListData.VideoDVDListItem oVID = new VideoDVDListData.VideoDVDListItem();

                //lDuration
                MR_CHAPTER_DESCRIPTION oChapter = new MR_CHAPTER_DESCRIPTION();
                // Chapter i of title 0 stands for track i.
                streamInfo.GetChaptersInfo((uint)i, out oChapter);

                Int64 lDuration = oChapter.llDuration;

                if (lDuration > 0)
                {
                    // Here the item's duration fields receive whole seconds, not ticks, and the
                    // text uses ":" without spaces; 2,430,000,000 ticks give 243 seconds and
                    // "00:04:03".
                    lDuration /= TimeSpan.TicksPerSecond;

                    int seconds = (int)lDuration;
                    int minutes = seconds / 60;
                    seconds = seconds % 60;

                    int hours = minutes / 60;
                    minutes = minutes % 60;

                    String hh;
                    String mm;
                    String ss;
                    hh = string.Format("{0:D2}", hours);
                    mm = string.Format("{0:D2}", minutes);
                    ss = string.Format("{0:D2}", seconds);
                    string duration = hh + ":" + mm + ":" + ss;

                    oVID.lDuration = lDuration;
                    oVID.Duration = lDuration;
                    oVID.FileDuration = duration;
                }

                else
                {
                    oVID.lDuration = 0;
                    oVID.FileDuration = "";
                }

                //DRM

                try
                {
                    // DRM status and average bitrate are queried on the opened folder, not on
                    // track i, so each pass repeats the same query.
                    oMediaReveal2.GetDRMStatus(out drm);
                }
                catch { }

                //audio stream
                IMediaRevealAudioStreamDescription audioInfo = null;
                try
                {
                    streamInfo.GetAudioStreamsInfo(0, out audioInfo);  //0
                }
                catch (Exception)
                {
                }

                //bitrates
                UInt32 iFBitrate = 0;
                try
                {
                    oMediaReveal2.GetAverageBitrate(out iFBitrate);
                }
                catch { }

                iFBitrate /= 1000;

                if (iFBitrate > 0)
                {
                    oVID.FileBitrate = iFBitrate.ToString() + " kbps";
                    // AudioRate mirrors the file bitrate text.
                    oVID.AudioRate = oVID.FileBitrate;
                }

                else
                {
                    oVID.FileBitrate = "";
                    oVID.AudioRate = "";
                }

                // Each track gets its own one-entry lists holding "-" with ID 0, unlike the DVD
                // lists, whose placeholder ID is -1.
                oVID.ColLanguageIDs = new System.Collections.ArrayList(new int[] { 0 });
                oVID.ColSubpictureIDs = new System.Collections.ArrayList(new int[] { 0 });
                oVID.ColLanguages = new System.Collections.ArrayList(new string[] { "-" });
                oVID.ColSubpictures = new System.Collections.ArrayList(new string[] { "-" });

                // MetaTitle and FileName are both the bare volume label, so track items differ
                // only in iTitle and iChapter, which both hold the zero-based track index.
                oVID.MetaTitle = volLabel; //collumn header
                oVID.iChapter = i;
                oVID.iTitle = i;
                oVID.iNumberOfChapters = 1;
                oVID.iSelectedLanguage = 0;
                oVID.iSelectedSubpicture = 0;

                //now for the names and boring stuff
                oVID.FileName = volLabel;
                oVID.FileLink = folder;
                oVID.Visibility = System.Windows.Visibility.Visible;

                vCollection.Add(oVID);
            }

            try
            {
                oMediaReveal2.Close();
            }
            catch { }
            return vCollection;
        }

        /// <summary>
        /// Fills the public fields for one audio CD track: track picks chapter number track of the
        /// first title, and the folder's average bitrate is stored as both the audio and the file
        /// bitrate. format is set to the audio CD value whatever the component reports.
        /// </summary>
        public void AnalyzeAudioFile(string folder, int track)
        {
            ResetAll();
            
            //analyze file
            IMediaReveal oMediaReveal2 = oMediaReveal;

            try
            {
                oMediaReveal2.Open(folder, EMR_OPEN_MODE.EM_OPEN_FOLDER_MODE,
                                           EMR_OPEN_SPEED.EM_OPEN_NO_ANALYSE);
            }
            catch
            {
                
            }

            format = EMR_FILE_FORMAT.EM_FILE_FORMAT_AUDIOCD;

            //getTitlestreamInfo
            IMediaRevealStreamsInfo streamInfo = null;
            // Not wrapped, so a failure here propagates to the caller.
            oMediaReveal2.GetTitleStreamsInfo(0, out streamInfo);

            //DRM
            try
            {
                oMediaReveal2.GetDRMStatus(out drm);
            }
            catch { }

            //lDuration

            MR_CHAPTER_DESCRIPTION oChapter = new MR_CHAPTER_DESCRIPTION();
            // track is zero-based and passed on unchecked.
            streamInfo.GetChaptersInfo((uint)track, out oChapter);
            
            Int64 lDuration = oChapter.llDuration;

            if (lDuration > 0)
            {
                // Uses the same seconds conversion as AnalyzeAudioCD, so lFileDuration ends up in
                // seconds and the text uses ":" without spaces.
                lDuration /= TimeSpan.TicksPerSecond;

                int seconds = (int)lDuration;
                int minutes = seconds / 60;
                seconds = seconds % 60;

                int hours = minutes / 60;
                minutes = minutes % 60;

                String hh;
                String mm;
                String ss;
                hh = string.Format("{0:D2}", hours);
                mm = string.Format("{0:D2}", minutes);
                ss = string.Format("{0:D2}", seconds);
                string duration = hh + ":" + mm + ":" + ss;

                lFileDuration = lDuration;
                sFileDuration = duration;
            }

            else
            {
                lFileDuration = 0;
                sFileDuration = "";
            }

            //audio stream
            IMediaRevealAudioStreamDescription audioInfo = null;
            
            try
            {
                streamInfo.GetAudioStreamsInfo(0, out audioInfo);  //0
            }
            catch (Exception)
            { 
            }

            //audio channels
            UInt32 iAchannel = 0;
            try
            {
                audioInfo.GetNumberOfChannels(out iAchannel);
            }
            catch { }

            // Only mono and stereo get a label; other positive counts keep the number with an
            // empty label.
            if (iAchannel > 0)
            {
                if (iAchannel == 1)
                    sChannels = "1 (Mono)";
                else if (iAchannel == 2)
                    sChannels = "2 (Stereo)";
                else
                    sChannels = "";

                iChannels = (int)iAchannel;
            }

            else
            {
                sChannels = "";
                iChannels = 0;
            }

            //bitrates
            UInt32 iFBitrate = 0;
            try
            {
                oMediaReveal2.GetAverageBitrate(out iFBitrate);
            }
            catch { }

            iFBitrate /= 1000;

            // Both fields hold the same truncated kbps value, so a reported 1,411,200 gives 1411.
            if (iFBitrate > 0)
            {
                sAudioBitrate = iFBitrate.ToString() + " kbps";
                iAudioBitrate = iFBitrate;

                sFileBitrate = iFBitrate.ToString() + " kbps";
                iFileBitrate = (int)iFBitrate;
            }

            else
            {
                sAudioBitrate = "";
                iAudioBitrate = 0;

                sFileBitrate = "";
                iFileBitrate = 0;
            }

            //sample rate
            UInt32 iSampleRatex = 0;
            try
            {
                audioInfo.GetSamplesPerSec(out iSampleRatex);
            }
            catch
            {
            }

            if (iSampleRatex > 0)
            {
                sSampleRate = iSampleRatex.ToString() + " Hz";
                iSampleRate = (int)iSampleRatex;
            }

            else
            {
                sSampleRate = "";
                iSampleRate = 0;
            }

            //bits per sample
            UInt32 iBitsPerSamplex = 0;

            try
            {
                audioInfo.GetBitsPerSample(out iBitsPerSamplex);
            }
            catch
            {
            }

            if (iBitsPerSamplex > 0)
            {
                sBitsPerSample = iBitsPerSamplex.ToString();
                iBitsPerSample = (int)iBitsPerSamplex;
            }

            else
            {
                sBitsPerSample = "";
                iBitsPerSample = 0;
            }

            try
            {
                // Close is attempted at the end, and its failure is ignored.
                oMediaReveal2.Close();
            }
            catch { }
        }
    }
}
