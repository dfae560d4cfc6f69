// A plain stand-in for the conversion engine, written from the callers (the engine's interop file and
// Ralbevel.Util.MediaConverter). The maker's encoder can't be had, so its two creatable classes
// are managed classes here: they queue the jobs and run them on a worker thread, reporting start,
// progress per job and stop, and create each job's target file empty. Nothing is encoded. The
// notification interface's GUID is not known and was generated fresh; the enums and the pixel
// struct hold no members because no caller names any.
namespace HDX4MediaConverter2
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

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

    /// <summary>
    /// The stand-in job: it keeps what it is given. A DVD job's title is its title number, a file
    /// job's -1.
    /// </summary>
    public class CHDX4MediaConverterJobImplClass : CHDX4MediaConverterJobImpl
    {
        internal string TargetFile;
        internal string SourceFile;
        internal double StartPosition;
        internal double EndPosition;
        internal int Title = -1;
        internal List<int> VideoStreams = new List<int>();
        internal List<int> AudioStreams = new List<int>();
        internal List<int> SubpictureStreams = new List<int>();
        internal string Profile;
        internal List<KeyValuePair<string, string>> MetaInfo = new List<KeyValuePair<string, string>>();

        public void CreateFileJob(string bstrTargetFilepath, string bstrSourceFilepath, double dStartPosition, double dEndPosition)
        {
            CreateDVDJob(bstrTargetFilepath, bstrSourceFilepath, -1, dStartPosition, dEndPosition);
        }

        public void CreateDVDJob(string bstrTargetFilepath, string bstrSourceFilepath, int lTilte, double dStartPosition, double dEndPosition)
        {
            TargetFile = bstrTargetFilepath;
            SourceFile = bstrSourceFilepath;
            Title = lTilte;
            StartPosition = dStartPosition;
            EndPosition = dEndPosition;
        }

        public void AddVideoStream(int lVideoStreamID, int bDirectStream) { VideoStreams.Add(lVideoStreamID); }

        public void AddAudioStream(int lAudioStreamID, int bDirectStream) { AudioStreams.Add(lAudioStreamID); }

        public void AddSubpictureStream(int lSubpictureStreamID, int bDirectStream) { SubpictureStreams.Add(lSubpictureStreamID); }

        public void SetProfile(string strXMLProfile) { Profile = strXMLProfile; }

        public void AddMetaInfo(string bstrTagName, string bstrTag) { MetaInfo.Add(new KeyValuePair<string, string>(bstrTagName, bstrTag)); }

        public void CreateAudioCDJob(string bstrTargetFilepath, string bstrSourceFilepath, int lTrack, double dStartPosition, double dEndPosition) { throw new NotImplementedException(); }

        public void Clear() { throw new NotImplementedException(); }

        public void Get(out string pbstrJob) { throw new NotImplementedException(); }

        public void ClearMetaInfo() { throw new NotImplementedException(); }
    }

    /// <summary>
    /// The engine class, in the same form over IHDX4MediaConverter.
    /// </summary>
    [ComImport, Guid("132513A3-83EE-4420-AEBC-D47580902FDD"), CoClass(typeof(CHDX4MediaConverterClass))]
    public interface CHDX4MediaConverter : IHDX4MediaConverter
    {
    }

    /// <summary>
    /// The stand-in engine. EncRun runs the queue on a worker thread, as the engine calls back
    /// from its own: OnStart, then for each job in queue order its empty target file and a few
    /// progress steps up to 1000 (tenths of a percent), then OnStop(0). A target that can't be
    /// written is reported through OnError and the run goes on with the next job. EncStop ends
    /// the run before its next step. It is its own connection point for the notifications.
    /// </summary>
    public class CHDX4MediaConverterClass : CHDX4MediaConverter, IConnectionPointContainer, IConnectionPoint
    {
        private const int Steps = 4;
        private const int StepPause = 250;

        private readonly List<CHDX4MediaConverterJobImplClass> jobs = new List<CHDX4MediaConverterJobImplClass>();
        private string temporaryDirectory;
        private IHDX4MediaConverterNotify sink;
        private volatile bool stopping;

        public void AddJob(CHDX4MediaConverterJobImpl pJob) { jobs.Add((CHDX4MediaConverterJobImplClass)pJob); }

        public void SetTemporaryDirectory(string bstrTemporaryDirectory) { temporaryDirectory = bstrTemporaryDirectory; }

        public void EncRun()
        {
            stopping = false;
            Thread worker = new Thread(Run);
            worker.IsBackground = true;
            worker.Start();
        }

        public void EncStop() { stopping = true; }

        private void Run()
        {
            sink.OnStart();
            for (int i = 0; i < jobs.Count && !stopping; i++)
            {
                CHDX4MediaConverterJobImplClass job = jobs[i];
                try
                {
                    File.Create(job.TargetFile).Dispose();
                }
                catch (Exception e)
                {
                    sink.OnError(1, e.Message);
                    continue;
                }
                int isDVD = job.Title >= 0 ? 1 : 0;
                for (int step = 1; step <= Steps && !stopping; step++)
                {
                    int jobProgress = step * 1000 / Steps;
                    sink.OnProgress((i * 1000 + jobProgress) / jobs.Count, jobProgress, jobProgress, i, jobs.Count, 0, 0,
                        job.TargetFile, job.SourceFile, 1 - isDVD, isDVD, 1, 1);
                    Thread.Sleep(StepPause);
                }
            }
            sink.OnStop(0);
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            sink = (IHDX4MediaConverterNotify)pUnkSink;
            pdwCookie = 1;
        }

        public void Reset() { throw new NotImplementedException(); }

        public void AddJobXML(string strXMLProfile) { throw new NotImplementedException(); }

        public void GetNumberOfJobs(out uint pdwNumberOfJobs) { throw new NotImplementedException(); }

        public void GetTemporaryDirectory(out string pbstrTemporaryDirectory) { throw new NotImplementedException(); }

        public void EncPause() { throw new NotImplementedException(); }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }

        public void GetConnectionInterface(out Guid pIID) { throw new NotImplementedException(); }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotImplementedException(); }

        public void Unadvise(int dwCookie) { throw new NotImplementedException(); }

        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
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
