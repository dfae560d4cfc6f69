using HDX4MediaConverter2;
using Ralbevel.ApplicationUtils;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Xml;

namespace Ralbevel.Util
{
    /// <summary>
    /// Wraps one conversion engine. Each Add call queues one job; Run starts the queue and the
    /// engine's notifications come back as the four events. The class is COM visible because the
    /// engine calls it back as its notification sink.
    /// </summary>
    [ComVisible(true)]
    public class MediaConverter : IHDX4MediaConverterNotify
    {
        private IHDX4MediaConverter converter = null;

        /// <summary>
        /// Creates the engine and connects this object as its notification sink. The sink stays
        /// connected for the engine's life, so the stop notification after an Abort still arrives.
        /// </summary>
        public MediaConverter()
        {
            converter = new CHDX4MediaConverter();

            IConnectionPoint connectionPoint;
            int cookie;
            Guid notifyID = typeof(IHDX4MediaConverterNotify).GUID;
            ((IConnectionPointContainer)converter).FindConnectionPoint(ref notifyID, out connectionPoint);
            connectionPoint.Advise(this, out cookie);
        }

        /// <summary>
        /// Cuts are seconds; a stopCut of 0 converts to the end. The filter switches after
        /// enhanceMode (stabilisation, rotation, sepia, and the second settings of the first two
        /// with the enhancer's auto colour balance) are off for every caller and change nothing yet.
        /// </summary>
        public void AddVideoFile(string file, string fileName, string path, string extension, string profile,
            double startCut, double stopCut, bool enhance, int enhanceMode,
            bool stabilise, int stabilisationMode, bool rotate, int rotationMode, bool sepia, int sepiaMode,
            int stabilisationStrength, int rotationPlacingMode, bool autoColorBalance)
        {
            CHDX4MediaConverterJobImpl job = new CHDX4MediaConverterJobImpl();
            job.CreateFileJob(TargetFile(path, fileName, extension), file, startCut, stopCut > 0 ? stopCut : -1.0);
            job.SetProfile(EnhanceProfile(profile, enhance, enhanceMode));
            converter.AddJob(job);
        }

        /// <summary>
        /// start and stop give the title range (stop -1.0 is the end of the title); the cuts move
        /// it from start. language and subpicture index the lists whose entry 0 is "-", none.
        /// </summary>
        public void AddVideoDVD(string file, int titleNumber, string path, double start, double stop,
            int language, int subpicture, string fileName, string extension, string profile,
            double startCut, double stopCut, bool enhance, int enhanceMode,
            bool stabilise, int stabilisationMode, bool rotate, int rotationMode, bool sepia, int sepiaMode,
            int stabilisationStrength, int rotationPlacingMode, bool autoColorBalance)
        {
            CHDX4MediaConverterJobImpl job = new CHDX4MediaConverterJobImpl();
            job.CreateDVDJob(TargetFile(path, fileName, extension), file, titleNumber, start + startCut, stopCut > 0 ? start + stopCut : stop);
            job.SetProfile(EnhanceProfile(profile, enhance, enhanceMode));
            job.AddVideoStream(0, 0);
            if (language > 0) job.AddAudioStream(language - 1, 0);
            if (subpicture > 0) job.AddSubpictureStream(subpicture - 1, 0);
            converter.AddJob(job);
        }

        public void AddAudioFile(string file, string fileName, string path, string extension, string profile,
            string metaTitle, string metaArtist, string metaAlbum, string metaComment, double startCut, double stopCut)
        {
            CHDX4MediaConverterJobImpl job = new CHDX4MediaConverterJobImpl();
            job.CreateFileJob(TargetFile(path, fileName, extension), file, startCut, stopCut > 0 ? stopCut : -1.0);
            job.SetProfile(profile);
            if (!string.IsNullOrEmpty(metaTitle)) job.AddMetaInfo("title", metaTitle);
            if (!string.IsNullOrEmpty(metaArtist)) job.AddMetaInfo("artist", metaArtist);
            if (!string.IsNullOrEmpty(metaAlbum)) job.AddMetaInfo("album", metaAlbum);
            if (!string.IsNullOrEmpty(metaComment)) job.AddMetaInfo("comment", metaComment);
            converter.AddJob(job);
        }

        /// <summary>
        /// As AddVideoDVD without the picture: no video stream and no subpicture is added.
        /// </summary>
        public void AddAudioDVD(string file, int titleNumber, string path, double start, double stop,
            int language, int subpicture, string fileName, string extension, string profile,
            double startCut, double stopCut)
        {
            CHDX4MediaConverterJobImpl job = new CHDX4MediaConverterJobImpl();
            job.CreateDVDJob(TargetFile(path, fileName, extension), file, titleNumber, start + startCut, stopCut > 0 ? start + stopCut : stop);
            job.SetProfile(profile);
            if (language > 0) job.AddAudioStream(language - 1, 0);
            converter.AddJob(job);
        }

        public void Run()
        {
            converter.SetTemporaryDirectory(Path.GetTempPath());
            converter.EncRun();
        }

        public void Abort()
        {
            converter.EncStop();
        }

        /// <summary>
        /// The extension comes from the profile without its dot.
        /// </summary>
        private string TargetFile(string path, string fileName, string extension)
        {
            return Path.Combine(path, AppHelper.Instance.RemoveInvalidFileNameChars(fileName) + "." + extension);
        }

        /// <summary>
        /// Returns the job's copy of the profile: the enhance mode chosen, or its element removed
        /// when enhancing is off. The caller's string is left as it is.
        /// </summary>
        private string EnhanceProfile(string profile, bool enhance, int enhanceMode)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(profile);
            XmlElement mode = doc.DocumentElement.SelectSingleNode("m_CmFile/eImageEnhanceMode") as XmlElement;
            if (mode != null)
            {
                if (enhance) mode.SetAttribute("dwUserChoice", enhanceMode.ToString());
                else mode.ParentNode.RemoveChild(mode);
            }
            return doc.OuterXml;
        }

        void IHDX4MediaConverterNotify.OnStart()
        {
            if (OnMediaConverterStart != null) OnMediaConverterStart(this, new MediaConverterStartEventArgs());
        }

        void IHDX4MediaConverterNotify.OnStop(int lResultCode)
        {
            if (OnMediaConverterStop != null) OnMediaConverterStop(this, new MediaConverterStopEventArgs(lResultCode));
        }

        void IHDX4MediaConverterNotify.OnProgress(int lJobsProgress, int lJobProgress, int lSegmentProgress,
            int lJobNumber, int lJobsCount, long llDestFileSize, long llFullDestSize,
            string bstrcDestFileName, string bstrSourceFileName, int bIsMediaFile, int bIsDVD,
            int lPassIndex, int lTotalPassNumber)
        {
            if (OnMediaConverterProgress != null) OnMediaConverterProgress(this, new MediaConverterProgressEventArgs(
                lJobsProgress, lJobProgress, lSegmentProgress, lJobNumber, lJobsCount, llDestFileSize, llFullDestSize,
                bstrcDestFileName, bstrSourceFileName, bIsMediaFile, bIsDVD, lPassIndex, lTotalPassNumber));
        }

        void IHDX4MediaConverterNotify.OnError(int lErrorCode, string bstrErrorText)
        {
            if (OnMediaConverterError != null) OnMediaConverterError(this, new MediaConverterErrorEventArgs(lErrorCode, bstrErrorText));
        }

        public event MediaConverterStartEventHandler OnMediaConverterStart;

        public event MediaConverterStopEventHandler OnMediaConverterStop;

        public event MediaConverterProgressEventHandler OnMediaConverterProgress;

        public event MediaConverterErrorEventHandler OnMediaConverterError;
    }
}
