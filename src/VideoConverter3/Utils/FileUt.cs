/*
 * Reads media details for files and video DVDs on a background thread and reports each step back
 * to the thread that asked for it. Each Parse method captures that thread's Dispatcher and starts
 * a worker that runs LoadInformations for files or LoadDVDInformations for discs. The worker
 * raises the events through synchronous Dispatcher.Invoke calls, in a fixed order:
 * OnStartLoadFiles once, OnProgressLoadFile per item, then OnStopLoadFiles. After that,
 * LoadThumbnails raises OnImageLoaded once per loaded item, carrying either a picture or an error.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using System.IO;
using Ralbevel.Util;
using Ralbevel.Localization;
using Ralbevel.Exceptions;
using VideoExplorer;
#endregion

namespace VideoConverter3.Utils
{
    class FileUt
    {
        #region CTOR

        public FileUt()
        {
        }

        #endregion

        #region Singletone

        /// <summary>
        /// Created lazily on first access to Instance; the getter has no locking, so it is meant to
        /// be reached from one thread.
        /// </summary>
        private static FileUt _instance = null;

        public static FileUt Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileUt();
                }

                return _instance;
            }
        }

        #endregion

        #region Parse

        /// <summary>
        /// A null path is ignored; otherwise the single path is wrapped in a one-item list so files
        /// share one loading routine.
        /// </summary>
        public void ParseFile(string file)
        {
            if (file != null)
            {
                // Captured on the calling thread, so every event handler later runs on this thread
                // rather than on the worker.
                Dispatcher parentDispatcher = Dispatcher.CurrentDispatcher;

                Thread thread = new Thread(() => LoadInformations(parentDispatcher, new List<string>() { file }));
                // The worker gets the application's selected language as its culture, so anything
                // culture-sensitive done on it, such as the translated title and chapter labels,
                // matches the UI.
                thread.CurrentCulture = TranslationManager.Instance.CurrentLanguage;
                thread.CurrentUICulture = TranslationManager.Instance.CurrentLanguage;
                thread.Start();
            }
        }

        /// <summary>
        /// Nothing starts for a null or empty list; the list is not copied, so the caller should
        /// not change it while the worker is iterating it.
        /// </summary>
        public void ParseFiles(IList<string> files)
        {
            if (files != null && files.Count > 0)
            {
                Dispatcher parentDispatcher = Dispatcher.CurrentDispatcher;

                Thread thread = new Thread(() => LoadInformations(parentDispatcher, files));
                thread.CurrentCulture = TranslationManager.Instance.CurrentLanguage;
                thread.CurrentUICulture = TranslationManager.Instance.CurrentLanguage;
                thread.Start();
            }
        }

        /// <summary>
        /// The DVD counterpart of ParseFile: a null path is ignored, and one path becomes a
        /// one-item list for LoadDVDInformations.
        /// </summary>
        public void ParseDVD(string dvd)
        {
            if (dvd != null)
            {
                Dispatcher parentDispatcher = Dispatcher.CurrentDispatcher;

                Thread thread = new Thread(() => LoadDVDInformations(parentDispatcher, new List<string>() { dvd }));
                thread.CurrentCulture = TranslationManager.Instance.CurrentLanguage;
                thread.CurrentUICulture = TranslationManager.Instance.CurrentLanguage;
                thread.Start();
            }
        }

        /// <summary>
        /// Like ParseFiles but for disc paths; a null or empty list starts no thread.
        /// </summary>
        public void ParseDVDs(IList<string> dvds)
        {
            if (dvds != null && dvds.Count > 0)
            {
                Dispatcher parentDispatcher = Dispatcher.CurrentDispatcher;

                Thread thread = new Thread(() => LoadDVDInformations(parentDispatcher, dvds));
                thread.CurrentCulture = TranslationManager.Instance.CurrentLanguage;
                thread.CurrentUICulture = TranslationManager.Instance.CurrentLanguage;
                thread.Start();
            }
        }

        #endregion

        #region LoadDVDInformations

        /// <summary>
        /// Runs on the worker thread. It builds one FileData per disc from the analyzer's item
        /// list: the first item gives disc-wide values, and the other items are grouped into titles
        /// and chapters.
        /// </summary>
        private void LoadDVDInformations(Dispatcher dispatcher, IList<string> dvdInformations)
        {
            MediaReveal _mr = null;

            try
            {
                _mr = new MediaReveal();

            }
            catch
            {
                // Failure to create the analyzer is reported as a missing component named
                // HDX4MediaRevealLib; this is thrown on the worker thread before any event is
                // raised.
                throw new MissingComponentException("HDX4MediaRevealLib", ActionType.OfferRepairAndOrUpdateFromBugreport);
            }

            if (dvdInformations != null && dvdInformations.Count > 0)
            {
                IList<FileData> list = new List<FileData>();

                LoadFileEventArgs eventArgs = new LoadFileEventArgs();
                eventArgs.Count = dvdInformations.Count;
                // Each Invoke blocks until the handler returns, so the closure reads eventArgs
                // before the variable is reassigned below.
                dispatcher.Invoke(new Action(delegate() { OnStartLoadFiles(this, eventArgs); }));

                int j = 0;
                foreach (String fileName in dvdInformations)
                {
                    // The counter goes up before the empty-name check, so Current stays the item's
                    // 1-based position in the input: for ["", "D:\"], only the second entry
                    // reports, with Current 2 and Count 2.
                    j++;

                    if (!String.IsNullOrEmpty(fileName))
                    {
                        eventArgs = new LoadFileEventArgs();

                        FileData data = new FileData();
                        data.File = fileName;
                        data.IsDVD = true;

                        IList<VideoDVDListData.VideoDVDListItem> videoDVDList = null;

                        try
                        {
                            videoDVDList = _mr.AnalyzeVideoDVD(fileName);

                            if (videoDVDList == null || videoDVDList.Count == 0)
                            {
                                // An empty or null analysis is thrown here so it goes through the
                                // same error report as an analyzer exception.
                                throw new Exception();
                            }
                        }
                        catch (Exception ex)
                        {
                            eventArgs = new LoadFileEventArgs();
                            eventArgs.File = data;
                            eventArgs.Count = dvdInformations.Count;
                            eventArgs.Current = j;
                            eventArgs.Error = true;
                            eventArgs.Exeption = ex;
                            dispatcher.Invoke(new Action(delegate() { OnProgressLoadFile(this, eventArgs); }));
                            // After the error event, the loop stops, so no later DVDs in the list
                            // are analyzed; the stop event and thumbnail pass still run for discs
                            // already in the list.
                            break;
                        }

                        // The first list entry supplies the disc-level title, sizes, rates and
                        // duration.
                        VideoDVDListData.VideoDVDListItem item = videoDVDList.First();

                        data.Title = item.MetaTitle;
                        data.Resolution = item.FileScreensize;
                        data.Framerate = item.FileFramerate;
                        data.Duration = item.FileDuration;
                        if (data.Duration != null)
                        {
                            // Spaces are removed from the duration text, e.g. "1 : 30" becomes
                            // "1:30".
                            data.Duration = data.Duration.Replace(" ", "");
                        }
                        data.Bitrate = item.VideoRate;
                        data.AudioBitrate = item.AudioRate;

                        data.EMRFormat = HDX4MediaRevealLib.EMR_FILE_FORMAT.emrVideoDVD;
                        data.HasVideoStream = true;
                        data.MetaTitle = item.MetaTitle;
                        data.MetaArtist = item.MetaArtist;
                        data.MetaAlbum = item.MetaAlbum;
                        data.MetaComment = item.MetaComment;
                        data.Format = "DVD";
                        data.DVDStatus = _mr.drm;
                        data.dDuration = item.Duration;

                        data.Titles = new List<FileData>();
                        foreach (VideoDVDListData.VideoDVDListItem dvditem in videoDVDList)
                        {
                            // A chapter index of -1 marks a title entry, while 0 or more marks a
                            // chapter of the title given by iTitle.
                            if (dvditem.iChapter == -1)
                            {
                                FileData title = new FileData();
                                int number = dvditem.iTitle;
                                // The number is shifted to 1-based only for the label: iTitle 0
                                // becomes "<disc title> - <translated TITLE> 1", while
                                // DVDTitleNumber keeps 0.
                                number++;

                                title.DVDTitleNumber = dvditem.iTitle;
                                title.Duration = dvditem.FileDuration;
                                title.dDuration = dvditem.Duration;
                                title.Title = data.Title + " - " + TranslationManager.Instance.Translate("IDS_DLG_T0_TITLE") + " " + number;
                                title.MetaTitle = title.Title;
                                
                                // All lists are created even when the analyzer gives no
                                // collections, so consumers can iterate them without null checks.
                                title.Chapters = new List<FileData>();
                                title.LanguageIDS = new List<Int32>();
                                title.SubpictureIDS = new List<Int32>();
                                title.Languages = new List<string>();
                                title.Subpictures = new List<string>();

                                // Track and subpicture IDs and names are copied one by one into
                                // separate lists; at the same index, ID and name are meant to
                                // describe the same stream.
                                if (dvditem.ColLanguageIDs != null)
                                {
                                    for (int i = 0; i < dvditem.ColLanguageIDs.Count; i++)
                                    {
                                        title.LanguageIDS.Add(dvditem.ColLanguageIDs[i]);
                                    }
                                }
                                if (dvditem.ColLanguages != null)
                                {
                                    for (int i = 0; i < dvditem.ColLanguages.Count; i++)
                                    {
                                        title.Languages.Add(dvditem.ColLanguages[i].ToString());
                                    }
                                }
                                if (dvditem.ColSubpictureIDs != null)
                                {
                                    for (int i = 0; i < dvditem.ColSubpictureIDs.Count; i++)
                                    {
                                        title.SubpictureIDS.Add(dvditem.ColSubpictureIDs[i]);
                                    }
                                }
                                if (dvditem.ColSubpictures != null)
                                {
                                    for (int i = 0; i < dvditem.ColSubpictures.Count; i++)
                                    {
                                        title.Subpictures.Add(dvditem.ColSubpictures[i].ToString());
                                    }
                                }
                                title.LanguageSelected = dvditem.iSelectedLanguage;
                                title.SubpictureSelected = dvditem.iSelectedSubpicture;
                                data.Titles.Add(title);
                            }
                            else if (dvditem.iChapter >= 0)
                            {
                                // Requires the title entry to come before its chapters in the
                                // analyzer list; First throws if no title with that number has
                                // been added yet.
                                FileData title = data.Titles.Where(p => p.DVDTitleNumber == dvditem.iTitle).ToList().First();

                                FileData chapter = new FileData();
                                int number = dvditem.iChapter;
                                number++;

                                chapter.DVDChapterNumber = dvditem.iChapter;
                                chapter.Duration = dvditem.FileDuration;
                                // Treating lStartTime as ticks, it is divided by 10,000,000 ticks
                                // per second, e.g. 300,000,000 gives a start of 30 seconds.
                                chapter.DVDChapterStartTime = dvditem.lStartTime / TimeSpan.TicksPerSecond;
                                chapter.dDuration = dvditem.Duration;
                                // Chapter labels nest under the title label, e.g. chapter index 2
                                // of title index 0 becomes "<disc> - <TITLE> 1 - <CHAPTER> 3".
                                chapter.Title = title.Title + " - " + TranslationManager.Instance.Translate("IDS_DLG_T0_CHAPTER") + " " + number;
                                chapter.MetaTitle = chapter.Title;
                                title.Chapters.Add(chapter);
                            }
                        }

                        eventArgs = new LoadFileEventArgs();
                        eventArgs.Count = dvdInformations.Count;
                        eventArgs.Current = j;
                        eventArgs.File = data;
                        dispatcher.Invoke(new Action(delegate() { OnProgressLoadFile(this, eventArgs); }));
                        list.Add(data);
                    }
                }

                eventArgs = new LoadFileEventArgs();
                eventArgs.Count = dvdInformations.Count;
                dispatcher.Invoke(new Action(delegate() { OnStopLoadFiles(this, eventArgs); }));

                // Thumbnails are requested only after the stop event, so the list is complete
                // before any image arrives.
                LoadThumbnails(dispatcher, list);
            }
        }

        #endregion
        
        #region LoadInformation
                
        /// <summary>
        /// Runs on the worker thread. For each path, it fills FileData from the analyzer, adds
        /// missing metadata from the file's tags, derives the format from the extension, and
        /// reports progress.
        /// </summary>
        private void LoadInformations(Dispatcher dispatcher, IList<string> files)
        {
            MediaReveal _mr = null;

            try
            {
                _mr = new MediaReveal();

            }
            catch
            {
                throw new MissingComponentException("HDX4MediaRevealLib", ActionType.OfferRepairAndOrUpdateFromBugreport);
            }

            if (files != null && files.Count > 0)
            {
                IList<FileData> list = new List<FileData>();

                int i = 0;

                LoadFileEventArgs eventArgs = new LoadFileEventArgs();
                eventArgs.Count = files.Count;
                dispatcher.Invoke(new Action(delegate() { OnStartLoadFiles(this, eventArgs); }));
                
                // Unlike the DVD path, each entry is processed, including null or empty names, and
                // one failure never ends the loop.
                foreach (String fileName in files)
                {
                    i++;

                    FileData data = new FileData();
                    data.File = fileName;

                    try
                    {
                        // A failed analysis is ignored, and the fields below are read from the
                        // analyzer either way, so the file is still listed.
                        _mr.AnalyzeFile(fileName);
                    }
                    catch (Exception)
                    {
                    }
                    data.Title = _mr.sMetaTitle;
                    if (data.Title == null || data.Title.Length == 0)
                    {
                        // Falls back to the file name with its extension; if the metadata title
                        // stays empty, this is later replaced by the name without extension.
                        data.Title = System.IO.Path.GetFileName(fileName);
                    }
                    data.Resolution = _mr.sScreenSize;
                    data.Framerate = _mr.sFramerate;
                    data.Duration = _mr.sFileDuration;
                    if (data.Duration != null)
                    {
                        data.Duration = data.Duration.Replace(" ", "");
                    }
                    data.Bitrate = _mr.sVideoBitrate;
                    data.AudioBitrate = _mr.sAudioBitrate;

                    data.EMRFormat = _mr.format;
                    data.IsDVD = false;
                    data.HasVideoStream = _mr.bHasVideoStream;
                    data.MetaTitle = _mr.sMetaTitle;
                    data.MetaArtist = _mr.sMetaArtist;
                    data.MetaAlbum = _mr.sMetaAlbum;
                    data.MetaComment = _mr.sMetaComment;
                    data.dDuration = _mr.lFileDuration;
                    // The format is the upper-cased extension without its dot, e.g. "clip.mp4"
                    // gives ".MP4" and then "MP4".
                    data.Format = Path.GetExtension(data.File);
                    data.Format = data.Format.ToUpper();
                    if (data.Format.StartsWith("."))
                    {
                        data.Format = data.Format.Remove(0, 1);
                    }

                    // Tag values only fill gaps the analyzer left, and an analyzer value is never
                    // overwritten.
                    try
                    {
                        TagLib.File tagFile = TagLib.File.Create(data.File);

                        // Title order is analyzer title, then tag title, then the name without
                        // extension. For "clip.mp4" with no metadata, Title goes from "clip.mp4"
                        // to "clip".
                        if (string.IsNullOrEmpty(data.MetaTitle))
                        {
                            data.MetaTitle = tagFile.Tag.Title;
                            if (string.IsNullOrEmpty(data.MetaTitle))
                            {
                                data.MetaTitle = Path.GetFileNameWithoutExtension(data.File);
                            }
                            data.Title = data.MetaTitle;
                        }

                        if (string.IsNullOrEmpty(data.MetaArtist))
                        {
                            // The artist comes from the first performer, with the first album
                            // artist as a second choice.
                            data.MetaArtist = tagFile.Tag.FirstPerformer;
                            if (string.IsNullOrEmpty(data.MetaArtist))
                            {
                                data.MetaArtist = tagFile.Tag.FirstAlbumArtist;
                            }
                        }

                        if (string.IsNullOrEmpty(data.MetaAlbum))
                        {
                            data.MetaAlbum = tagFile.Tag.Album;
                        }

                        if (string.IsNullOrEmpty(data.MetaComment))
                        {
                            data.MetaComment = tagFile.Tag.Comment;
                        }
                    }
                    catch
                    {
                        // If the tag library cannot open the file, only the title fallback is
                        // applied, and the artist, album and comment keep their analyzer values.
                        if (string.IsNullOrEmpty(data.MetaTitle))
                        {
                            data.MetaTitle = Path.GetFileNameWithoutExtension(data.File);
                            data.Title = data.MetaTitle;
                        }
                    }

                    eventArgs = new LoadFileEventArgs();
                    eventArgs.Count = files.Count;
                    eventArgs.Current = i;
                    eventArgs.File = data;
                    dispatcher.Invoke(new Action(delegate() { OnProgressLoadFile(this, eventArgs); }));
                    list.Add(data);
                }

                eventArgs = new LoadFileEventArgs();
                eventArgs.Count = files.Count;
                dispatcher.Invoke(new Action(delegate() { OnStopLoadFiles(this, eventArgs); }));

                LoadThumbnails(dispatcher, list);
            }
        }

        #endregion

        #region load thumbnails

        /// <summary>
        /// Raises exactly one OnImageLoaded per item, either with a frozen bitmap or with Error
        /// set. Any case that gives no picture throws, so it reaches the shared catch below.
        /// </summary>
        private void LoadThumbnails(Dispatcher dispatcher, IList<FileData> files)
        {
            VideoThumbnail thumbnail = null;
            try
            {
                thumbnail = new VideoThumbnail();
            }
            catch
            {
                // Failure to create the thumbnail component is reported as a missing
                // HDX4VideoExplorer component, and no image events are raised.
                throw new MissingComponentException("HDX4VideoExplorer", ActionType.OfferRepairAndOrUpdateFromBugreport);
            }

            foreach (FileData file in files)
            {
                LoadFileEventArgs eventArgs = null;
                try
                {
                    BitmapSource bitmapSource = null;

                    if (file.IsDVD)
                    {
                        // DVDs get no thumbnail; throwing sends them straight to the error event
                        // so the UI still receives one answer for the item.
                        throw new Exception();
                    }

                    if (file.HasVideoStream)
                    {
                        // In case of video files
                        thumbnail.GetThumbnailBitmap(file.File, -1, 3d, out bitmapSource);
                        eventArgs = new LoadFileEventArgs();
                        eventArgs.File = file;
                        eventArgs.BitmapImage = bitmapSource;
                        // The bitmap is frozen before the handoff because a WPF object created on
                        // this worker can only be used on the dispatcher thread once it is frozen.
                        bitmapSource.Freeze();
                        dispatcher.Invoke(new Action(delegate() { OnImageLoaded(this, eventArgs); }));
                    }
                    else
                    {
                        // In case of Audio-only files
                        TagLib.File tagFile = TagLib.File.Create(file.File);
                        // Audio-only files use embedded cover art, and only the first picture in
                        // the tag is used.
                        if (tagFile != null)
                        {
                            if (tagFile.Tag != null && tagFile.Tag.Pictures != null && tagFile.Tag.Pictures.Length > 0)
                            {
                                TagLib.IPicture coverArt = tagFile.Tag.Pictures[0];
                                MemoryStream bmpStream = new System.IO.MemoryStream(coverArt.Data.Data);
                                // The stream is rewound so BitmapImage decodes from the first
                                // byte.
                                bmpStream.Position = 0;

                                BitmapImage bitmapImage = new BitmapImage();
                                bitmapImage.BeginInit();
                                bitmapImage.StreamSource = bmpStream;
                                bitmapImage.EndInit();
                                // Frozen for the same cross-thread reason as the video thumbnail.
                                bitmapImage.Freeze();

                                eventArgs = new LoadFileEventArgs();
                                eventArgs.File = file;
                                eventArgs.BitmapImage = bitmapImage;
                                dispatcher.Invoke(new Action(delegate() { OnImageLoaded(this, eventArgs); }));
                            }
                            else
                            {
                                // No embedded picture counts as a failure, so the handler gets an
                                // error event instead of silence.
                                throw new Exception();
                            }
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }                    
                }
                catch (Exception exp)
                {
                    // Each failure, including the deliberate throws above, is reported for this
                    // file only, and the loop moves on to the next one.
                    eventArgs = new LoadFileEventArgs();
                    eventArgs.File = file;
                    eventArgs.Error = true;
                    eventArgs.Exeption = exp;
                    dispatcher.Invoke(new Action(delegate() { OnImageLoaded(this, eventArgs); }));
                }
            }
        }

        #endregion
        
        #region EventHandler Members

        /// <summary>
        /// Shared signature for all four events; Count, Current, File, BitmapImage, Error and
        /// Exeption are set depending on which event is raised.
        /// </summary>
        public delegate void LoadFilesEventHandler(object sender, LoadFileEventArgs args);
        
        /// <summary>
        /// Raised once before the first item, with Count set to the number of input entries.
        /// </summary>
        public event LoadFilesEventHandler OnStartLoadFiles;
        /// <summary>
        /// Raised per item with Current and File, or with Error and Exeption when a DVD fails to
        /// analyze.
        /// </summary>
        public event LoadFilesEventHandler OnProgressLoadFile;
        /// <summary>
        /// Raised once after the last item, before any thumbnail work begins.
        /// </summary>
        public event LoadFilesEventHandler OnStopLoadFiles;
        /// <summary>
        /// Raised once per loaded item after OnStopLoadFiles, with BitmapImage on success or Error
        /// and Exeption otherwise.
        /// </summary>
        public event LoadFilesEventHandler OnImageLoaded;

        #endregion

    }
}
