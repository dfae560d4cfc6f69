/*
 * Connects the conversion bar to the video list. Dropped files are filtered by extension and
 * passed to FileUt, whose load events add plain videos and DVDs (with titles and chapters) to the
 * shared list and attach preview images. The convert command turns the checked items into
 * FileDataConvert requests for ConverterUt. ConverterUt's start, progress, stop and error events
 * then drive the overall progress bar and each item's state. Items are matched between requests
 * and events by their GetHashCode value, and currentElementIdentifier, currentElementTargetFile
 * and abortClicked carry state from one converter event to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace VideoConverter3.ViewModel.Main {
    /// <summary>
    /// View model behind the convert bar; every list it reads or changes is reached through
    /// ViewModelMain.VMMain.VideoContainer, not held locally.
    /// </summary>
    internal class ViewModelConvertBar : ViewModelBase {

        #region variables
        
        /// <summary>
        /// Backing fields for the bound properties below; each one is only changed through its
        /// property so that the change notification is raised.
        /// </summary>
        private bool _isConverting;
        private string _statusMessage;

        private bool _progressIsActive;
        private double _progress;
        private double _progressMax;
        private string _progressText;

        private System.Windows.Input.ICommand _convertCommand;
        private System.Windows.Input.ICommand _abortCommand;

        /// <summary>
        /// Pipe-delimited extension list; AddFileOnDrop strips the pipes and splits on ';' to get
        /// patterns such as "*.avi", so a new type is added here as ";*.ext" before the closing
        /// pipe.
        /// </summary>
        public static string FILE_FILTER = "|*.avi;*.asf;*.flv;*.divx;*.wmv;*.mkv;*.mov;*.mpg;*.mpeg;*.m2ts;*.ts;*.mp4;*.3gp;*.3g2;*.rm|";

        /// <summary>
        /// Set by the abort command and cleared when a conversion starts; while set, the stop
        /// handler leaves the element that was being converted checked.
        /// </summary>
        private bool abortClicked = false;

        /// <summary>
        /// Hash code of the element the converter last reported progress for; 0 means no element is
        /// current, which SetElementConvertState also treats as "do nothing".
        /// </summary>
        private int currentElementIdentifier = 0;

        /// <summary>
        /// Output path of the element last reported by the converter; the abort command offers to
        /// delete this file.
        /// </summary>
        private string currentElementTargetFile = null;
        #endregion

        #region constructor

        /// <summary>
        /// 
        /// </summary>
        public ViewModelConvertBar() {
            // All load and conversion feedback reaches this view model through these singleton
            // events, so the handlers below must be subscribed before files are parsed or a
            // conversion starts.
            VideoConverter3.Utils.FileUt.Instance.OnStartLoadFiles += new VideoConverter3.Utils.FileUt.LoadFilesEventHandler(FileUt_OnStartLoadFiles);
            VideoConverter3.Utils.FileUt.Instance.OnProgressLoadFile += new VideoConverter3.Utils.FileUt.LoadFilesEventHandler(FileUt_OnProgressLoadFile);
            VideoConverter3.Utils.FileUt.Instance.OnStopLoadFiles += new VideoConverter3.Utils.FileUt.LoadFilesEventHandler(FileUt_OnStopLoadFiles);
            VideoConverter3.Utils.FileUt.Instance.OnImageLoaded += new VideoConverter3.Utils.FileUt.LoadFilesEventHandler(FileUt_OnImageLoaded);

            ConverterUt.Instance.OnStartConvert += new ConverterUt.ConvertEventHandler(ConverterUt_OnStartConvert);
            ConverterUt.Instance.OnStopConvert += new ConverterUt.ConvertEventHandler(ConverterUt_OnStopConvert);
            ConverterUt.Instance.OnProgressConvert += new ConverterUt.ConvertEventHandler(ConverterUt_OnProgressConvert);
            ConverterUt.Instance.OnErrorConvert += new ConverterUt.ConvertEventHandler(ConverterUt_OnErrorConvert);
        }// Constructor

        #endregion constructor---------------------------------------------------------------------------------------

        #region properties

        #region isconverting

        /// <summary>
        /// 
        /// </summary>
        public bool IsConverting {
            get {
                return _isConverting;
            }
            // The setter raises PropertyChanged on every assignment, even when the value is
            // unchanged; the other properties in this region follow the same pattern.
            set {
                _isConverting = value;

                OnPropertyChanged("IsConverting");
            }
        }
        #endregion isconverting

        #region statusmessage

        /// <summary>
        /// 
        /// </summary>
        public string StatusMessage {
            get {
                return _statusMessage;
            }
            set {
                _statusMessage = value;

                OnPropertyChanged("StatusMessage");
            }
        }
        #endregion statusmessage

        #region progressisactive

        /// <summary>
        /// 
        /// </summary>
        public bool ProgressIsActive {
            get {
                return _progressIsActive;
            }
            set {
                _progressIsActive = value;

                OnPropertyChanged("ProgressIsActive");
            }
        }
        #endregion progressisactive

        #region progress

        /// <summary>
        /// 
        /// </summary>
        public double Progress {
            get {
                return _progress;
            }
            set {
                _progress = value;

                OnPropertyChanged("Progress");
            }
        }
        #endregion progress

        #region progressmax

        /// <summary>
        /// 
        /// </summary>
        public double ProgressMax {
            get {
                return _progressMax;
            }
            set {
                _progressMax = value;

                OnPropertyChanged("ProgressMax");
            }
        }
        #endregion progressmax

        #region progresstext

        /// <summary>
        /// 
        /// </summary>
        public string ProgressText {
            get {
                return _progressText;
            }
            set {
                _progressText = value;

                OnPropertyChanged("ProgressText");
            }
        }
        #endregion progresstext

        #endregion properties---------------------------------------------------------------------------------------

        #region functions

        /// <summary>
        /// Finds the list entry (video, DVD title or DVD chapter) whose hash code equals
        /// uniqueIdentifier and updates its checked state, converting flag and progress; the
        /// converter events use this to mirror progress onto individual rows.
        /// </summary>
        public void SetElementConvertState( int uniqueIdentifier, double progress, bool isConverting = true, bool isChecked = true ) {
            // Zero is the "no current element" value used by currentElementIdentifier, so it never
            // matches a row.
            if( uniqueIdentifier == 0 ) {
                return;
            }/// if has no uniqueidentifier

            ViewModelVideo video = null;
            ViewModelVideoDVDTitle title = null;
            ViewModelVideoDVDChapter chapter = null;

            // A video match ends the whole search. A title match leaves only the title loop, and a
            // chapter match leaves only its chapter loop, so the search goes on through later
            // videos after those matches.
            foreach( ViewModelVideo itemvideo in ViewModelMain.VMMain.VideoContainer.VideoList.Videos ) {
                if( itemvideo.GetHashCode() == uniqueIdentifier ) {
                    video = itemvideo;
                    break;
                }
                else if( itemvideo.IsDVD ) {
                    foreach( ViewModelVideoDVDTitle itemtitle in itemvideo.Titles ) {
                        if( itemtitle.GetHashCode() == uniqueIdentifier ) {
                            title = itemtitle;
                            break;
                        }
                        // Chapters of a title are searched right after that title, so if a chapter
                        // of an earlier title matches, the search still goes on through later
                        // titles.
                        foreach( ViewModelVideoDVDChapter itemchapter in itemtitle.Chapters ) {
                            if( itemchapter.GetHashCode() == uniqueIdentifier ) {
                                chapter = itemchapter;
                                break;
                            }
                        }
                    }
                }
            }/// go through list

            // A finished element (100 or more) is always unchecked, whatever isChecked was passed;
            // the progress handler passes 100 when the converter moves on to the next element.
            if( progress >= 100.00 ) {
                isChecked = false;
            }

            // When several kinds were found, a video wins over a title and a title over a chapter;
            // only one row is updated.
            if( video != null ) {
                video.IsChecked = isChecked;
                video.IsConverting = isConverting;
                // Progress only ever rises here: with ConvertProgress at 40, a call with 30 or
                // with 0 leaves it at 40, so callers that pass 0 reset only the flags;
                // OnStopConvert resets progress directly.
                if( progress > video.ConvertProgress ) {
                    video.ConvertProgress = progress;
                }
            }
            else if( title != null ) {
                title.IsChecked = isChecked;
                title.IsConverting = isConverting;
                if( progress > title.ConvertProgress ) {
                    title.ConvertProgress = progress;
                }
            }
            else if( chapter != null ) {
                chapter.IsChecked = isChecked;
                chapter.IsConverting = isConverting;
                if( progress > chapter.ConvertProgress ) {
                    chapter.ConvertProgress = progress;
                }
            }

        }// function


        /// <summary>
        /// 
        /// </summary>
        /// <param name="files"></param>
        public void AddFileOnDrop( System.Collections.Specialized.StringCollection files ) {
            // A null or empty drop collection does nothing, and nothing is parsed if no file
            // passes the filter.
            if( files != null && files.Count > 0 ) {
                IList<string> fileList = new List<string>();

                // "|*.avi;*.asf|" becomes "*.avi;*.asf", then ["*.avi", "*.asf"]; each entry loses
                // its '*' below so the check is EndsWith(".avi").
                string[] filter = FILE_FILTER.Replace( "|", "" ).Split( ';' );

                foreach( string file in files ) {
                    foreach( string filtertype in filter ) {
                        // Only the file name part is tested and the match ignores case, so
                        // "Clip.AVI" is accepted and a folder whose name ends in ".avi" does not
                        // affect files inside it.
                        if( System.IO.Path.GetFileName( file ).EndsWith( filtertype.Replace( "*", "" ), StringComparison.OrdinalIgnoreCase ) ) {
                            fileList.Add( file );
                            // ".m2ts" also ends with ".ts": each file is added once.
                            break;
                        }
                    }
                }/// go through list

                if( fileList.Count > 0 ) {
                    string[] fileArray = new string[fileList.Count];
                    fileList.CopyTo( fileArray, 0 );

                    // Parsing runs inside FileUt; its results come back through the
                    // OnStartLoadFiles, OnProgressLoadFile, OnStopLoadFiles and OnImageLoaded
                    // handlers, not through a return value.
                    VideoConverter3.Utils.FileUt.Instance.ParseFiles( fileArray );

                    // Raises a change notification for ConvertCommand so that bindings read it
                    // again after new files were handed over.
                    this.OnPropertyChanged( "ConvertCommand" );
                }
            }
        }// void


        #endregion functions---------------------------------------------------------------------------------------

        #region commands

        #region convert

        /// <summary>
        /// 
        /// </summary>
        public System.Windows.Input.ICommand ConvertCommand {
            get {
                // Created on first access and reused afterwards, so every binding shares one
                // command whose enabled state comes from CanExecuteConvertCommand.
                if( _convertCommand == null ) {
                    _convertCommand = new VideoConverter3.Utils.RelayCommand( param => ExecuteConvertCommand( param ), param => CanExecuteConvertCommand( param ) );
                }

                return _convertCommand;
            }
        }


        /// <summary>
        /// Builds one FileDataConvert per selected plain video or DVD and hands the whole batch,
        /// the save folder, the profile's file extension and XML, and the quality settings to
        /// ConverterUt in one call.
        /// </summary>
        private void ExecuteConvertCommand( object parameter ) {
            IList<FileDataConvert> files = new List<FileDataConvert>();

            #region set video variables
            foreach( ViewModelVideo itemvideo in ViewModelMain.VMMain.VideoContainer.VideoList.Videos ) {
                // if normal video file
                if( !itemvideo.IsDVD && itemvideo.IsChecked != null && (bool)itemvideo.IsChecked ) {
                    // Plain videos are included only when IsChecked is exactly true; null counts
                    // as not selected. The hash code becomes the identifier that later converter
                    // events send back.
                    FileDataConvert addFile = new FileDataConvert();
                    addFile.UniqueIdentifier = itemvideo.GetHashCode();
                    addFile.File = itemvideo.Path;
                    addFile.FileName = itemvideo.Title;
                    addFile.StartCut = itemvideo.StartCut;
                    addFile.StopCut = itemvideo.StopCut;
                    files.Add( addFile );
                }// if
                
                // if dvd file
                if( itemvideo.IsDVD ) {
                    // A DVD is skipped only when IsChecked is exactly false; true or null (partly
                    // selected) both include it, and its titles and chapters decide what is
                    // converted.
                    if( itemvideo.IsChecked != null && !(bool)itemvideo.IsChecked ) {
                        continue;
                    }

                    FileDataConvert addFile = new FileDataConvert();
                    addFile.UniqueIdentifier = itemvideo.GetHashCode();
                    addFile.File = itemvideo.Path;
                    addFile.FileName = itemvideo.Title;
                    addFile.StartCut = itemvideo.StartCut;
                    addFile.StopCut = itemvideo.StopCut;
                    addFile.IsDVD = true;
                    addFile.Titles = new List<FileDataDVDTitleConvert>();

                    FileDataDVDTitleConvert addFileTitle;
                    FileDataDVDChapterConvert addFileChapter;

                    foreach( ViewModelVideoDVDTitle itemtitle in itemvideo.Titles ) {
                        addFileTitle = new FileDataDVDTitleConvert();
                        addFileTitle.Parent = addFile;
                        addFileTitle.FileName = itemtitle.Title;
                        // The selected subpicture name is added to the title's output name only
                        // when the index is inside the list and the entry is neither empty nor
                        // "-"; for example title "Title 1" with subpicture "English" becomes
                        // "Title 1 - English".
                        if( itemtitle.Subpictures != null && itemtitle.Subpictures.Count > itemtitle.SelectedSubpicture && !string.IsNullOrEmpty( itemtitle.Subpictures[itemtitle.SelectedSubpicture] ) && itemtitle.Subpictures[itemtitle.SelectedSubpicture] != "-" ) {
                            addFileTitle.FileName += " - " + itemtitle.Subpictures[itemtitle.SelectedSubpicture];
                        }
                        addFileTitle.StartCut = itemtitle.StartCut;
                        addFileTitle.StopCut = itemtitle.StopCut;
                        addFileTitle.TitleNumber = itemtitle.TitleNumber;
                        addFileTitle.UniqueIdentifier = itemtitle.GetHashCode();
                        addFileTitle.Language = itemtitle.SelectedLanguage;
                        addFileTitle.Subpicture = itemtitle.SelectedSubpicture;
                        addFileTitle.Chapters = new List<FileDataDVDChapterConvert>();

                        foreach( ViewModelVideoDVDChapter itemchapter in itemtitle.Chapters ) {
                            if( itemchapter.IsChecked != null && (bool)itemchapter.IsChecked ) {
                                addFileChapter = new FileDataDVDChapterConvert();
                                addFileChapter.Parent = addFileTitle;
                                addFileChapter.FileName = itemchapter.Title;
                                // Chapters use the same subpicture rule but join with an
                                // underscore, so chapter "Chapter 3" with "English" becomes
                                // "Chapter 3_English".
                                if( itemtitle.Subpictures != null && itemtitle.Subpictures.Count > itemtitle.SelectedSubpicture && !string.IsNullOrEmpty( itemtitle.Subpictures[itemtitle.SelectedSubpicture] ) && itemtitle.Subpictures[itemtitle.SelectedSubpicture] != "-" ) {
                                    addFileChapter.FileName += "_" + itemtitle.Subpictures[itemtitle.SelectedSubpicture];
                                }
                                addFileChapter.StartCut = itemchapter.StartCut;
                                addFileChapter.StopCut = itemchapter.StopCut;
                                addFileChapter.StartTime = itemchapter.StartTime;
                                // The stop time comes from the chapter's start plus its duration;
                                // for example a start of 120 and a dDuration of 45.5 give a stop
                                // time of 165.5.
                                addFileChapter.StopTime = itemchapter.StartTime + itemchapter.dDuration;
                                addFileChapter.UniqueIdentifier = itemchapter.GetHashCode();
                                addFileTitle.Chapters.Add( addFileChapter );
                            }
                        }/// chapters

                        // A title is sent when it is checked, partly checked (null) or has at
                        // least one checked chapter; a title that is explicitly unchecked and has
                        // no checked chapters is left out of the request.
                        if( itemtitle.IsChecked == null || (bool)itemtitle.IsChecked || addFileTitle.Chapters.Count > 0 ) {
                            addFile.Titles.Add( addFileTitle );
                        }
                    }/// titles

                    // The DVD entry is added even if none of its titles qualified, in which case
                    // its Titles list is empty.
                    files.Add( addFile );
                }// if
            }
            #endregion set video variables

            // The output extension is read from the current profile's "m_CmFile/sFileExt" default
            // value before the batch is checked for being empty.
            string fileExt = VideoProfileElement.Element( "m_CmFile/sFileExt" )["defValue"].ToString();

            if( files.Count > 0 ) {
                try {
                    int quality = 0;
                    // Quality stays 0 when no quality value is set; otherwise it is converted to
                    // an integer and passed with the flag that says whether the quality option is
                    // used.
                    if( ViewModelMain.VMMain.VideoContainer.VideoInformation.Quality != null ) {
                        quality = Convert.ToInt32( ViewModelMain.VMMain.VideoContainer.VideoInformation.Quality );
                    }
                    ConverterUt.Instance.ConvertVideoFile( files, ViewModelMain.VMMain.VideoContainer.VideoInformation.SaveDir, fileExt, VideoProfileManager.CurrentProfile.Document.InnerXml, ViewModelMain.VMMain.AdvancedSettings.QualityOptionIsEnabled, quality );
                }
                catch {
                    // Any exception from starting the conversion is reduced to this translated
                    // generic warning; the exception's details are not shown.
                    string errorStr = string.Format( Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_MSG_T0_MEDIACONVERTER_CONVERT_ERROR" ).ToString() );
                    string caption = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_T0_APPLICATION_NAME" ).ToString();

                    System.Windows.Forms.MessageBox.Show( errorStr, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
                }
            }

        }// void


        /// <summary>
        /// Returns true on the first checked plain video, checked DVD title or checked DVD chapter;
        /// null (partly checked) never counts, and an empty list gives false.
        /// </summary>
        private bool CanExecuteConvertCommand( object parameter ) {
            if( ViewModelMain.VMMain.VideoContainer.VideoList.Videos.Count > 0 ) {
                foreach( ViewModelVideo itemvideo in ViewModelMain.VMMain.VideoContainer.VideoList.Videos ) {
                    if( !itemvideo.IsDVD && itemvideo.IsChecked != null && (bool)itemvideo.IsChecked ) {
                        return true;
                    }
                    // For DVDs the video's own checkbox is not looked at; only its titles and
                    // chapters are.
                    if( itemvideo.IsDVD ) {
                        foreach( ViewModelVideoDVDTitle itemtitle in itemvideo.Titles ) {
                            if( itemtitle.IsChecked != null && (bool)itemtitle.IsChecked ) {
                                return true;
                            }
                            foreach( ViewModelVideoDVDChapter itemchapter in itemtitle.Chapters ) {
                                if( itemchapter.IsChecked != null && (bool)itemchapter.IsChecked ) {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion convert


        #region abort

        /// <summary>
        /// 
        /// </summary>
        public System.Windows.Input.ICommand AbortCommand {
            get {
                if( _abortCommand == null ) {
                    // Created once on first access; it has no can-execute function here, so its
                    // enabled state is left to RelayCommand's default.
                    _abortCommand = new VideoConverter3.Utils.RelayCommand( param => ExecuteAbortCommand( param ) );
                }

                return _abortCommand;
            }
        }

        /// <summary>
        /// Stops the converter and then offers to delete the partly written output of the element
        /// that was being converted.
        /// </summary>
        private void ExecuteAbortCommand( object parameter ) {
            // Set before Abort is called, so whenever OnStopConvert runs for this run it does not
            // uncheck the element that was interrupted.
            abortClicked = true;
            
            ConverterUt.Instance.Abort();

            // The prompt appears only when an output path was reported by a progress event and
            // that file exists on disk.
            if( currentElementTargetFile != null && System.IO.File.Exists( currentElementTargetFile ) ) {
                string caption = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_T0_APPLICATION_NAME" ).ToString();
                string message = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_MSG_T0_DELETE_LAST_FILE" ).ToString();

                DialogResult dr = System.Windows.Forms.MessageBox.Show( message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 );
                if( dr == System.Windows.Forms.DialogResult.Yes ) {
                    try {
                        bool isListedFile = false;

                        // go through video elements -> only delete files not that are in the list so far...
                        foreach( ViewModelVideo itemvideo in ViewModelMain.VMMain.VideoContainer.VideoList.Videos ) {
                            // Compares the output path with every listed video's source path, so a
                            // file that is itself an input in the list is never deleted.
                            if( currentElementTargetFile == itemvideo.Path ) {
                                isListedFile = true;
                            }
                        }

                        // Delete failures, such as a locked file, are caught below and shown as a
                        // warning instead of ending the abort.
                        if( !isListedFile ) {
                            System.IO.File.Delete( currentElementTargetFile );
                        }
                    }
                    catch( Exception ex ) {
                        System.Windows.Forms.MessageBox.Show( ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
                    }
                }
            }

        }// void


        #endregion abort


        #endregion commands===================================================================================================

        #region FileUt

        /// <summary>
        /// Shows the progress bar as a 0–100 percentage with a translated loading message while
        /// FileUt parses files.
        /// </summary>
        private void FileUt_OnStartLoadFiles( object sender, VideoConverter3.Utils.LoadFileEventArgs args ) {
            this.ProgressIsActive = true;
            this.ProgressMax = 100;
            this.Progress = 0;

            this.ProgressText = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_MSG_T0_LOADING_FILES" ).ToString();
        }// void


        /// <summary>
        /// Hides the progress bar and clears its text when FileUt finishes loading.
        /// </summary>
        private void FileUt_OnStopLoadFiles( object sender, VideoConverter3.Utils.LoadFileEventArgs args ) {
            this.ProgressIsActive = false;
            this.Progress = 0;

            this.ProgressText = "";
        }// void


        private void FileUt_OnProgressLoadFile( object sender, VideoConverter3.Utils.LoadFileEventArgs args ) {
            // Whole-number percentage of files handled so far; 3 of 8 gives 300 / 8 = 37. Count
            // must not be zero here, as integer division by zero throws.
            int progress = args.Current * 100 / args.Count;
            this.Progress = progress;

            // add to file list
            if( !args.Error ) {
                // Plain files become one checked ViewModelVideo copied from the parsed FileData;
                // DVDs are handled in the else branch with their titles and chapters.
                if( !args.File.IsDVD ) {
                    ViewModelVideo element = new ViewModelVideo();
                    element.Title = args.File.Title;
                    element.Resolution = args.File.Resolution;
                    element.Framerate = args.File.Framerate;
                    element.Bitrate = args.File.Bitrate;
                    element.Duration = args.File.Duration;
                    element.EMRFormat = args.File.EMRFormat;
                    element.Path = args.File.File;
                    element.Format = args.File.Format;
                    element.IsChecked = true;

                    // The new element is added only when no listed video has the same hash code.
                    if( ViewModelMain.VMMain.VideoContainer.VideoList.Videos.Where( p => p.GetHashCode() == element.GetHashCode() ).Count() == 0 ) {
                        ViewModelMain.VMMain.VideoContainer.VideoList.Videos.Add( element );
                    }
                }/// if (no dvd file)
                else {
                    ViewModelVideo element = new ViewModelVideo();
                    element.Title = args.File.Title;
                    element.Resolution = args.File.Resolution;
                    element.Framerate = args.File.Framerate;
                    element.Bitrate = args.File.Bitrate;
                    element.Duration = args.File.Duration;
                    element.EMRFormat = args.File.EMRFormat;
                    element.Path = args.File.File;
                    element.Format = args.File.Format;
                    element.IsDVD = true;
                    element.IsChecked = true;

                    // Tracks the title with the longest dDuration so that only it starts checked;
                    // every other title and chapter is created unchecked.
                    double maxDuration = 0;
                    ViewModelVideoDVDTitle maxTitle = null;
                    ViewModelVideoDVDTitle tempTitle = null;
                    foreach( VideoConverter3.Utils.FileData itemtitle in args.File.Titles ) {
                        // Language and subpicture lists are copied into new ObservableCollections,
                        // so later changes to the view model's lists do not change the parsed
                        // FileData lists.
                        tempTitle = new ViewModelVideoDVDTitle( element ) { TitleNumber = itemtitle.DVDTitleNumber, Duration = itemtitle.Duration, dDuration = itemtitle.dDuration,
                                                                            SelectedLanguage =itemtitle.LanguageSelected, SelectedSubpicture =itemtitle.SubpictureSelected, 
                                                                            Languages = new System.Collections.ObjectModel.ObservableCollection<string>(itemtitle.Languages), 
                                                                            Subpictures = new System.Collections.ObjectModel.ObservableCollection<string>(itemtitle.Subpictures),
                                                                            LanguageIDS = new System.Collections.ObjectModel.ObservableCollection<int>(itemtitle.LanguageIDS), 
                                                                            SubpictureIDS = new System.Collections.ObjectModel.ObservableCollection<int>(itemtitle.SubpictureIDS), IsChecked = false};
                        
                        // A strict greater-than keeps the first of several equally long titles;
                        // when every title has a duration of 0, no title is checked and MainTitle
                        // is not set.
                        if( tempTitle.dDuration > maxDuration ) {
                            maxDuration = tempTitle.dDuration;
                            maxTitle = tempTitle;
                        }
                        
                        foreach( VideoConverter3.Utils.FileData itemchapter in itemtitle.Chapters ) {
                            ViewModelVideoDVDChapter tempChapter = new ViewModelVideoDVDChapter( tempTitle ) { ChapterNumber = itemchapter.DVDChapterNumber, Duration = itemchapter.Duration, dDuration = itemchapter.dDuration, StartTime = itemchapter.DVDChapterStartTime, IsChecked = false };

                            tempTitle.Chapters.Add( tempChapter );
                        }

                        element.Titles.Add( tempTitle );
                    }/// titles

                    // The longest title is checked and its number stored as the DVD's main title.
                    if( maxTitle != null ) {
                        maxTitle.IsChecked = true;
                        element.MainTitle = maxTitle.TitleNumber;
                    }

                    // Any of these six DRM states shows the translated protection message.
                    if( args.File.DVDStatus == HDX4MediaRevealLib.EMR_DRM_STATUS.EMR_DRM_STATUS_LICENSE_REQUIRED || 
                        args.File.DVDStatus == HDX4MediaRevealLib.EMR_DRM_STATUS.EMR_DRM_STATUS_APSR_REQUIRED || 
                        args.File.DVDStatus == HDX4MediaRevealLib.EMR_DRM_STATUS.EMR_DRM_STATUS_INITDATA_REQUIRED || 
                        args.File.DVDStatus == HDX4MediaRevealLib.EMR_DRM_STATUS.EMR_DRM_STATUS_ACP_CGMSA_BLOCKED || 
                        args.File.DVDStatus == HDX4MediaRevealLib.EMR_DRM_STATUS.EMR_DRM_STATUS_DRM_BLOCKED || 
                        args.File.DVDStatus == HDX4MediaRevealLib.EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_ENCRYPTED ) {
                        string errorText = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_MSG_T0_CSS" ).ToString();
                        string caption = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_T0_APPLICATION_NAME" ).ToString();

                        System.Windows.Forms.MessageBox.Show( errorText, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );
                        // Returning here means a protected DVD is never added to the list,
                        // although the element and its titles were already built.
                        return;
                    }


                    // Same hash-code check as for plain files before the DVD is added.
                    if( ViewModelMain.VMMain.VideoContainer.VideoList.Videos.Where( p => p.GetHashCode() == element.GetHashCode() ).Count() == 0 ) {
                        ViewModelMain.VMMain.VideoContainer.VideoList.Videos.Add( element );
                    }
                }
            }/// if no error
            else {
                // A failed file is reported by name using the translated message format with one
                // placeholder, and nothing is added for it.
                string errorText = string.Format( Ralbevel.Localization.TranslationManager.Instance.Translate("IDS_MSG_T1_FILE_NOT_LOADED").ToString(), args.File.File );                
                string caption = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_T0_APPLICATION_NAME" ).ToString();
                
                System.Windows.Forms.MessageBox.Show( errorText, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );
            }
        }// void


        private void FileUt_OnImageLoaded( object sender, VideoConverter3.Utils.LoadFileEventArgs args ) {
            // The preview is matched by source path; only the first listed video with that path
            // receives the image.
            ViewModelVideo element = ViewModelMain.VMMain.VideoContainer.VideoList.Videos.FirstOrDefault( p => p.Path == args.File.File );
            if( element != null ) {
                // A missing image still sets IsImageLoaded, so the view can tell "no image" apart
                // from "still loading".
                if( args.BitmapImage != null) {
                    element.Image = args.BitmapImage;
                }
                else {
                    element.Image = null;
                }
                element.IsImageLoaded = true;
            }
        }// void

        #endregion FileUt


        #region ConverterUt

        private void ConverterUt_OnStartConvert( object sender, ConvertEventArgs args ) {
            // The handler adopts the culture sent in the event for both UI text and formatting on
            // the thread it runs on, so translated strings shown from later handlers on that
            // thread use the converter's culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = args.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = args.CurrentCulture;

            this.IsConverting = true;
            // Both this bar and the video list are flagged as converting, and abortClicked is
            // cleared so that a new run starts without the earlier abort.
            ViewModelMain.VMMain.VideoContainer.VideoList.IsConverting = true;
            this.abortClicked = false;

            this.ProgressIsActive = true;
            this.ProgressMax = 100;
            this.Progress = 0;

            // Rows whose hash code is in the batch are flagged as converting; a DVD video is also
            // flagged when any of its titles or chapters is in the batch.
            if( args.FileIdentifiers != null && args.FileIdentifiers.Count > 0 ) {
                foreach( ViewModelVideo item in ViewModelMain.VMMain.VideoContainer.VideoList.Videos ) {
                    if( args.FileIdentifiers.Contains( item.GetHashCode() ) ) {
                        item.IsConverting = true;
                    }

                    if( item.IsDVD ) {
                        foreach( ViewModelVideoDVDTitle itemtitle in item.Titles ) {
                            if( args.FileIdentifiers.Contains( itemtitle.GetHashCode() ) ) {
                                item.IsConverting = true;
                                itemtitle.IsConverting = true;
                            }
                            foreach( ViewModelVideoDVDChapter itemchapter in itemtitle.Chapters ) {
                                if( args.FileIdentifiers.Contains( itemchapter.GetHashCode() ) ) {
                                    item.IsConverting = true;
                                    itemchapter.IsConverting = true;
                                }
                            }
                        }/// titles
                    }
                }/// vmvideos
            }

            // The video list is shown if it is hidden, so per-row progress is visible while
            // converting.
            if( ViewModelMain.VMMain.VideoContainer.Visibility == false ) {
                ViewModelMain.VMMain.ShowVideoContainer();
            }
        }// void


        /// <summary>
        /// Resets every row's progress and converting flags, settles the checked state of the last
        /// element, then hides the bar.
        /// </summary>
        private void ConverterUt_OnStopConvert( object sender, ConvertEventArgs args ) {
            foreach( ViewModelVideo item in ViewModelMain.VMMain.VideoContainer.VideoList.Videos ) {
                item.ConvertProgress = 0;
                item.IsConverting = false;

                // set title not converted when dvd was converted but title is still checked
                if( item.IsDVD ) {
                    // Set when any title or chapter of the DVD is still checked after conversion;
                    // in that case the DVD row itself is unchecked.
                    bool setNotConverted = false;

                    foreach( ViewModelVideoDVDTitle title in item.Titles ) {
                        title.ConvertProgress = 0;
                        title.IsConverting = false;
                        
                        if( !setNotConverted && title.IsChecked != null && (bool)title.IsChecked ) {
                            setNotConverted = true;
                        }

                        foreach( ViewModelVideoDVDChapter chapter in title.Chapters ) {
                            chapter.ConvertProgress = 0;
                            chapter.IsConverting = false;
                            if( !setNotConverted && chapter.IsChecked != null && chapter.IsChecked == true ) {
                                setNotConverted = true;
                            }
                        }
                    }/// titles

                    if( setNotConverted ) {
                        item.IsChecked = false;
                    }
                }
            }/// videos

            // On a normal finish the last element is unchecked (progress 0 with isChecked false);
            // after an abort it stays checked so it can be converted again.
            if( this.currentElementIdentifier != 0 && !this.abortClicked ) {
                this.SetElementConvertState( this.currentElementIdentifier, 0, false, false );
            }
            // Clearing the identifier makes the next run's first progress event take the "first
            // element" branch.
            this.currentElementIdentifier = 0;

            this.IsConverting = false;
            ViewModelMain.VMMain.VideoContainer.VideoList.IsConverting = false;
            this.ProgressIsActive = false;
            this.Progress = 0;
            this.ProgressText = "";
        }// void


        private void ConverterUt_OnProgressConvert( object sender, ConvertEventArgs args ) {
            // When the converter moves to a different element, the previous one is set to 100,
            // which also unchecks it, and the new element becomes current; its own progress is
            // applied from the next event.
            if( this.currentElementIdentifier != 0 && this.currentElementIdentifier != args.UniqueIdentifier ) {
                this.SetElementConvertState( this.currentElementIdentifier, 100, true, true );
                this.currentElementIdentifier = args.UniqueIdentifier;
                this.currentElementTargetFile = args.OutputFile;
            }
            else if( this.currentElementIdentifier == 0 ) {
                // First event of a run: the element becomes current and gets its file progress
                // straight away.
                this.currentElementIdentifier = args.UniqueIdentifier;
                this.SetElementConvertState( args.UniqueIdentifier, args.FileProgress, true, true );
                this.currentElementTargetFile = args.OutputFile;
            }
            else {
                // Same element as before: only its file progress is raised.
                this.SetElementConvertState( args.UniqueIdentifier, args.FileProgress, true, true );
                this.currentElementTargetFile = args.OutputFile;
            }

            this.Progress = args.Progress;
            // The counter shown is one more than CurrentFile, and the increment is written back to
            // args; CurrentFile 0 of 3 files shows "1 / 3" after the translated file label.
            this.ProgressText = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_C0_FILE" ) + ": " + ( ( ++args.CurrentFile ).ToString() + " / " + args.Files );
        }// void


        private void ConverterUt_OnErrorConvert( object sender, ConvertEventArgs args ) {
            // Error code -1 shows only the generic translated error and returns, so no row state
            // is changed for it.
            if( args.ErrorCode == -1 ) {
                string errorStr = string.Format( Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_MSG_T0_MEDIACONVERTER_CONVERT_ERROR" ).ToString() );
                string caption = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_T0_APPLICATION_NAME" ).ToString();

                System.Windows.Forms.MessageBox.Show( errorStr, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
                return;
            }
            else {
                // Other errors name the failing file through the one-placeholder message format.
                string errorStr = string.Format( Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_MSG_T1_MEDIACONVERTER_CONVERT_ERROR" ).ToString(), args.File );
                string caption = Ralbevel.Localization.TranslationManager.Instance.Translate( "IDS_DLG_T0_APPLICATION_NAME" ).ToString();

                System.Windows.Forms.MessageBox.Show( errorStr, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
            }

            // Unchecks the failed element and clears its converting flag; its progress is not
            // lowered, since SetElementConvertState only raises progress.
            this.SetElementConvertState( args.UniqueIdentifier, 0, false, false );
            
        }// void

        #endregion ConverterUt



    }// class
}// namespace
