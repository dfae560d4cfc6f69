/*
 * Runs batch audio or video conversions through a MediaConverter and re-raises its start,
 * progress, stop and error events as ConvertEventArgs. Both Convert methods abort any earlier
 * converter, build a new one with the four handlers attached, and reset the shared state. They
 * then flatten the input into convertList in the same order the jobs are queued, record the UI
 * culture and call Run. The handlers map converter job numbers back to queued items by index into
 * convertList, so list order must match queue order exactly. currentFile holds the last job
 * reported by progress, and the error handler uses it to pick the failing job.
 */
using Ralbevel.Exceptions;
using Ralbevel.Localization;
using Ralbevel.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;

namespace VideoConverter3
{
    /// <summary>
    /// Shared through the lazily created Instance, but the public constructor also allows separate
    /// instances, each with its own converter and state.
    /// </summary>
    class ConverterUt
    {
        /// <summary>
        /// Signature shared by all four public events; the sender passed on is the MediaConverter
        /// that raised the underlying event, not this object.
        /// </summary>
        public delegate void ConvertEventHandler(object sender, ConvertEventArgs args);

        /// <summary>
        /// Culture captured just before Run and copied into every event's args; it is null from the
        /// reset until then.
        /// </summary>
        private CultureInfo currentCulture = null;
        /// <summary>
        /// Index of the last job seen in a progress event; -1 before any progress, so the error
        /// handler's +1 points at job 0.
        /// </summary>
        private int currentFile = -1;

        /// <summary>
        /// Replaced on every Convert call and set to null by Abort.
        /// </summary>
        private MediaConverter converter = null;
        /// <summary>
        /// Flattened queue: entry i is the item for converter job i, whether a plain file, a DVD
        /// title or a DVD chapter.
        /// </summary>
        private IList<IFileDataConvert> convertList = null;
        private static ConverterUt _instance = null;

        public static ConverterUt Instance
        {
            get
            {
                // Created on first access, so later callers share that one object and its event
                // subscriptions.
                if (_instance == null) _instance = new ConverterUt();
                return ConverterUt._instance;
            }
        }

        public ConverterUt()
        {
        }

        /// <summary>
        /// Plain files are queued with their metadata tags, while a DVD entry expands into one job
        /// per title, or one per chapter when the title has chapters. Example: one plain file plus
        /// a DVD with a chapterless title and a three-chapter title gives 1 + 1 + 3 = 5 jobs,
        /// convertList indexes 0 to 4.
        /// </summary>
        public void ConvertAudioFile(IList<FileDataConvert> files, string path, string extension, string profile)
        {
            try
            {
                if (converter != null)
                {
                    // An exception from aborting the old converter is swallowed, so a new
                    // converter is still built.
                    try
                    {
                        converter.Abort();
                        converter = null;
                    }
                    catch { }
                }
                converter = new MediaConverter();
                converter.OnMediaConverterStart += new MediaConverterStartEventHandler(OnStartConverter);
                converter.OnMediaConverterStop += new MediaConverterStopEventHandler(OnStopConverter);
                converter.OnMediaConverterProgress += new MediaConverterProgressEventHandler(OnProgressConverter);
                converter.OnMediaConverterError += new MediaConverterErrorEventHandler(OnErrorConverter);

                currentFile = -1;
                currentCulture = null;
                convertList = new List<IFileDataConvert>();
            }
            catch
            {
                // The catch covers construction, subscription and the state reset, so any failure
                // there is reported as a missing component.
                throw new MissingComponentException("HDX4MediaConverter2", ActionType.OfferRepairAndOrUpdateFromBugreport);
            }
            // With null or empty input a converter is still created and subscribed, but Run is
            // never called and no events fire.
            if (files != null && files.Count > 0)
            {
                for (int i = 0; i < files.Count; i++)
                {
                    if (!files[i].IsDVD)
                    {
                        try
                        {
                            converter.AddAudioFile(files[i].File, files[i].FileName, path, extension, profile,
                                files[i].MetaTitle, files[i].MetaArtist, files[i].MetaAlbum, files[i].MetaComment, files[i].StartCut, files[i].StopCut);
                            convertList.Add(files[i]);
                        }
                        catch (Exception e)
                        {
                            // Rethrowing ends the whole call at the first failing item: later
                            // items are not queued and Run is not called, though earlier jobs stay
                            // in the converter and convertList.
                            throw new Exception(e.Message, e);
                        }
                    }
                    else
                    {
                        try
                        {
                            // A DVD entry whose Titles is null queues nothing.
                            if (files[i].Titles != null)
                            {
                                for (int j = 0; j < files[i].Titles.Count; j++)
                                {
                                    // A title without chapters is queued whole with start 0.0 and
                                    // stop -1.0, while chapter jobs pass each chapter's own
                                    // StartTime and StopTime.
                                    if (files[i].Titles[j].Chapters == null || files[i].Titles[j].Chapters.Count == 0)
                                    {
                                        converter.AddAudioDVD(files[i].File, files[i].Titles[j].TitleNumber, path, 0.0, -1.0,
                                            files[i].Titles[j].Language, files[i].Titles[j].Subpicture, files[i].Titles[j].FileName,
                                            extension, profile, files[i].Titles[j].StartCut, files[i].Titles[j].StopCut);
                                        convertList.Add(files[i].Titles[j]);
                                    }
                                    else
                                    {
                                        for (int k = 0; k < files[i].Titles[j].Chapters.Count; k++)
                                        {
                                            converter.AddAudioDVD(files[i].File, files[i].Titles[j].TitleNumber, path, files[i].Titles[j].Chapters[k].StartTime, files[i].Titles[j].Chapters[k].StopTime,
                                                files[i].Titles[j].Language, files[i].Titles[j].Subpicture, files[i].Titles[j].Chapters[k].FileName,
                                                extension, profile, files[i].Titles[j].Chapters[k].StartCut, files[i].Titles[j].Chapters[k].StopCut);
                                            convertList.Add(files[i].Titles[j].Chapters[k]);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            throw new Exception(e.Message, e);
                        }
                    }
                }

                // Set only after every job is queued, just before Run, so events raised during Run
                // carry it.
                currentCulture = TranslationManager.Instance.CurrentLanguage;
                converter.Run();
            }
        }

        /// <summary>
        /// Same flow as ConvertAudioFile, but uses the video add methods, forwards enhance and
        /// enhanceMode, and passes fixed false and 0 values for the trailing arguments of every
        /// job.
        /// </summary>
        public void ConvertVideoFile(IList<FileDataConvert> files, string path, string extension, string profile,
            bool enhance, int enhanceMode)
        {
            try
            {
                if (converter != null)
                {
                    try
                    {
                        converter.Abort();
                        converter = null;
                    }
                    catch { }
                }
                converter = new MediaConverter();
                converter.OnMediaConverterStart += new MediaConverterStartEventHandler(OnStartConverter);
                converter.OnMediaConverterStop += new MediaConverterStopEventHandler(OnStopConverter);
                converter.OnMediaConverterProgress += new MediaConverterProgressEventHandler(OnProgressConverter);
                converter.OnMediaConverterError += new MediaConverterErrorEventHandler(OnErrorConverter);

                currentFile = -1;
                currentCulture = null;
                convertList = new List<IFileDataConvert>();
            }
            catch
            {
                throw new MissingComponentException("HDX4MediaConverter2", ActionType.OfferRepairAndOrUpdateFromBugreport);
            }
            if (files != null && files.Count > 0)
            {
                for (int i = 0; i < files.Count; i++)
                {
                    if (!files[i].IsDVD)
                    {
                        try
                        {
                            converter.AddVideoFile(files[i].File, files[i].FileName, path, extension, profile,
                                files[i].StartCut, files[i].StopCut, enhance, enhanceMode,
                                false, 0, false, 0,false,0,
                                0,0, false);
                            convertList.Add(files[i]);
                        }
                        catch (Exception e)
                        {
                            throw new Exception(e.Message, e);
                        }
                    }
                    else
                    {
                        try
                        {
                            if (files[i].Titles != null)
                            {
                                for (int j = 0; j < files[i].Titles.Count; j++)
                                {
                                    if (files[i].Titles[j].Chapters == null || files[i].Titles[j].Chapters.Count == 0)
                                    {
                                        converter.AddVideoDVD(files[i].File, files[i].Titles[j].TitleNumber, path, 0.0, -1.0,
                                            files[i].Titles[j].Language, files[i].Titles[j].Subpicture, files[i].Titles[j].FileName,
                                            extension, profile, files[i].Titles[j].StartCut, files[i].Titles[j].StopCut, enhance, enhanceMode,
                                            false, 0, false, 0, false, 0,
                                            0, 0, false);
                                        convertList.Add(files[i].Titles[j]);
                                    }
                                    else
                                    {
                                        for (int k = 0; k < files[i].Titles[j].Chapters.Count; k++)
                                        {
                                            converter.AddVideoDVD(files[i].File, files[i].Titles[j].TitleNumber, path, files[i].Titles[j].Chapters[k].StartTime, files[i].Titles[j].Chapters[k].StopTime,
                                                files[i].Titles[j].Language, files[i].Titles[j].Subpicture, files[i].Titles[j].Chapters[k].FileName,
                                                extension, profile, files[i].Titles[j].Chapters[k].StartCut, files[i].Titles[j].Chapters[k].StopCut, enhance, enhanceMode,
                                                false, 0, false, 0, false, 0,
                                            0, 0, false);
                                            convertList.Add(files[i].Titles[j].Chapters[k]);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            throw new Exception(e.Message, e);
                        }
                    }
                }

                currentCulture = TranslationManager.Instance.CurrentLanguage;
                converter.Run();
            }
        }

        /// <summary>
        /// Clears converter so the next Convert call does not abort it again; convertList and
        /// currentFile stay set, so events that arrive late can still be indexed.
        /// </summary>
        public void Abort()
        {
            if (converter != null) converter.Abort();
            converter = null;
        }


        /// <summary>
        /// Matches exact runtime types, so a subclass of any of the three returns null. A chapter
        /// reaches the disc's file through two Parent links, a title through one.
        /// </summary>
        public string GetSourceFile(IFileDataConvert fileData)
        {
            Type type = fileData.GetType();
            if (type == typeof(FileDataConvert)) return ((FileDataConvert)fileData).File;
            if (type == typeof(FileDataDVDTitleConvert)) return ((FileDataDVDTitleConvert)fileData).Parent.File;
            if (type == typeof(FileDataDVDChapterConvert)) return ((FileDataDVDChapterConvert)fileData).Parent.Parent.File;
            return null;
        }


        /// <summary>
        /// Assumes the failing job is the one after the last job that reported progress. Example:
        /// with 5 jobs and currentFile 2, the error is attributed to job 3. If currentFile is 4,
        /// then 5 is out of range and it falls back to job 4.
        /// </summary>
        private void OnErrorConverter(object sender, MediaConverterErrorEventArgs e)
        {
            ConvertEventArgs args = new ConvertEventArgs();

            int jobIndex = currentFile;
            jobIndex++;
            if (jobIndex < 0 || jobIndex >= convertList.Count)
            {
                jobIndex = currentFile;
            }
            // Dispatcher.CurrentDispatcher returns the dispatcher of the thread running this
            // handler, so the args record the thread the event came from.
            args.Dispatcher = Dispatcher.CurrentDispatcher;
            args.ErrorCode = e.ErrorCode;
            args.ErrorMsg = e.ErrorText;
            args.CurrentCulture = currentCulture;
            args.FileDataConvert = convertList[jobIndex];
            args.UniqueIdentifier = convertList[jobIndex].UniqueIdentifier;
            args.Files = convertList.Count;
            args.CurrentFile = jobIndex;
            // Resolved from the queued item, because the error event carries no source path,
            // unlike progress events.
            args.File = GetSourceFile(convertList[jobIndex]);
            if (OnErrorConvert != null) OnErrorConvert(sender, args);
        }

        private void OnProgressConverter(object sender, MediaConverterProgressEventArgs e)
        {
            ConvertEventArgs args = new ConvertEventArgs();

            // A job count different from convertList means the indexes no longer line up; the
            // converter is aborted and an error with code -1 is raised, and then the handler still
            // goes on to report this progress event.
            if (e.JobsCount != convertList.Count)
            {
                MediaConverterErrorEventArgs errorArgs = new MediaConverterErrorEventArgs(-1, "Job removed.");
                Abort();
                OnErrorConverter(sender, errorArgs);
            }
            args.Dispatcher = Dispatcher.CurrentDispatcher;
            args.CurrentCulture = currentCulture;
            // JobNumber is used directly as an index, relying on the converter numbering jobs from
            // 0 in the order they were added.
            args.FileDataConvert = convertList[e.JobNumber];
            args.UniqueIdentifier = convertList[e.JobNumber].UniqueIdentifier;
            args.Files = convertList.Count;
            args.CurrentFile = e.JobNumber;
            args.File = e.SourceFile;
            args.OutputFile = e.OutputFile;
            // The raw values are divided by ten: a JobProgress of 457 is reported as 45.7.
            args.FileProgress = e.JobProgress / 10.0;
            args.Progress = e.Progress / 10.0;

            // Updated after the args are built; the error handler reads it to locate the failing
            // job.
            currentFile = e.JobNumber;

            if (OnProgressConvert != null) OnProgressConvert(sender, args);
        }

        /// <summary>
        /// Stop args carry only the job count and result code, with no per-file fields.
        /// </summary>
        private void OnStopConverter(object sender, MediaConverterStopEventArgs e)
        {
            ConvertEventArgs args = new ConvertEventArgs();

            args.Dispatcher = Dispatcher.CurrentDispatcher;
            args.CurrentCulture = currentCulture;
            args.Files = convertList.Count;
            args.ResultCode = e.ResultCode;

            if (OnStopConvert != null) OnStopConvert(sender, args);
        }

        /// <summary>
        /// Lists each job's UniqueIdentifier in queue order, so subscribers can set up one entry
        /// per job before any progress arrives.
        /// </summary>
        private void OnStartConverter(object sender, MediaConverterStartEventArgs e)
        {
            ConvertEventArgs args = new ConvertEventArgs();

            args.Dispatcher = Dispatcher.CurrentDispatcher;
            args.CurrentCulture = currentCulture;
            args.Files = convertList.Count;
            args.FileIdentifiers = new List<int>();
            foreach (IFileDataConvert file in convertList)
            {
                args.FileIdentifiers.Add(file.UniqueIdentifier);
            }

            if (OnStartConvert != null) OnStartConvert(sender, args);
        }

        /// <summary>
        /// Each event is raised only when it has subscribers, on the thread that raised the
        /// converter's event.
        /// </summary>
        public event ConverterUt.ConvertEventHandler OnStartConvert;

        public event ConverterUt.ConvertEventHandler OnProgressConvert;

        public event ConverterUt.ConvertEventHandler OnStopConvert;

        public event ConverterUt.ConvertEventHandler OnErrorConvert;
    }
}
