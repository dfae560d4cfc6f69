/*
 * Exposes the advanced conversion settings of the current video profile to data binding. It reads
 * and writes a shared profile tree through VideoProfileElement.Element and ElementChilds, using
 * slash-separated paths. Most settings come as a group: a list of display strings built fresh on
 * each read, a Selected property that stores the chosen list position in the profile, a Default,
 * and Visibility and Changeable flags read from the profile's hrVisible and hrChangeable values. A
 * Selected getter shows the default when the stored position is -1 or out of range. All audio
 * settings are read from the audio encoder that m_lChoice picks, so changing that encoder changes
 * their lists and choices. The keep-resolution and keep-frame-rate getters lock or unlock related
 * controls, ResetCommand writes every Default back through its Selected setter, and setters throw
 * when given a value of the wrong type.
 */
using System;
using System.Collections.Generic;
using VideoConverter3.Utils;
using System.Text;
using System.Collections.ObjectModel;
using Ralbevel.Localization;
using System.Windows.Input;

namespace VideoConverter3.ViewModel.Utils
{
    /// <summary>
    /// Holds no copy of the profile: every getter reads the shared profile tree again, so results
    /// follow its current contents, and only the lock flags, the visibility flag, the quality flag
    /// and the command live in fields.
    /// </summary>
    class ViewModelAdvancedSettings : ViewModelBase
    {
        /// <summary>
        /// Lock for the resolution control; it starts false and is set only by the
        /// KeepResolutionSelected getter, true when resizing is active and false when the source
        /// resolution is kept.
        /// </summary>
        private bool _resolutionChangeable;
        /// <summary>
        /// Lock combined with the profile's own flags in ResizeModesChangeable; it starts true, so
        /// resize modes follow the profile alone until the KeepResolutionSelected getter has run
        /// with a valid choice.
        /// </summary>
        private bool _resizeModesChangeable = true;
        /// <summary>
        /// Lock combined with the profile's flags in FrameRatesChangeable; it starts true and is
        /// set by the KeepFramerateSelected getter.
        /// </summary>
        private bool _frameRatesChangeable = true;
        private bool _visibility;
        private bool _qualityOptionIsEnabled = true;
        /// <summary>
        /// Created on the first read of ResetCommand and reused afterwards.
        /// </summary>
        private ICommand _resetCommand;

        public ViewModelAdvancedSettings()
        {
        }

        public object Resolutions
        {
            get
            {
                // Each read builds a new list from the sName of every screen-size child and skips
                // children without one. ResolutionSelected treats the stored m_lChoice as a
                // position in this list, so positions match the profile's children only while each
                // child has a name.
                IList<VideoProfileElement> all_resolutions = VideoProfileElement.ElementChilds("m_CmDevice/vDeviceScreenSizes");
                var resolutions = new ObservableCollection<string>();
                foreach (VideoProfileElement resolution in all_resolutions)
                {
                    object sname = resolution["sName"];
                    if (sname != null)
                    {
                        resolutions.Add(sname.ToString());
                    }
                }
                return resolutions;
            }
        }

        public object ResolutionSelected
        {
            get
            {
                // m_lChoice is unboxed directly to int, so the profile must hold an int there. A
                // stored -1, or a position past the end of the list, shows the
                // KeepResolutionDefault text (the OFF entry of the keep list) instead of a
                // resolution.
                int choice = (int)VideoProfileElement.Element("m_CmDevice/vDeviceScreenSizes")["m_lChoice"];
                var resolutions = (ObservableCollection<string>)Resolutions;
                if (choice == -1 || choice >= resolutions.Count)
                {
                    return KeepResolutionDefault;
                }
                return resolutions[choice];
            }
            set
            {
                var resolutions = (ObservableCollection<string>)Resolutions;
                string resolution = value.ToString();
                // IndexOf gives -1 for text not in the list. Setting ResolutionDefault, which is
                // normally not a resolution name, therefore stores -1 and clears the choice.
                int choice = resolutions.IndexOf(resolution);
                VideoProfileElement.Element("m_CmDevice/vDeviceScreenSizes")["m_lChoice"] = choice;
                OnPropertyChanged("ResolutionSelected");
            }
        }

        /// <summary>
        /// The profile names no default screen size, so the default is no choice, shown as
        /// ResolutionSelected shows a stored -1.
        /// </summary>
        public object ResolutionDefault
        {
            get
            {
                return KeepResolutionDefault;
            }
        }

        /// <summary>
        /// Set from the KeepResolutionSelected getter; the setter casts to bool, so any non-boolean
        /// value throws.
        /// </summary>
        public object ResolutionChangeable
        {
            get
            {
                return _resolutionChangeable;
            }
            set
            {
                _resolutionChangeable = (bool)value;
                OnPropertyChanged("ResolutionChangeable");
            }
        }

        public object FrameRates
        {
            get
            {
                // vlValues is expected to be a list of strings; if the profile has none, the null
                // is returned as is.
                object frameRates = VideoProfileElement.Element("m_CmDevice/vDeviceFrameRate")["vlValues"];

                if (frameRates != null)
                {
                    var frate = (ObservableCollection<string>) frameRates;

                    if (frate != null)
                    {
                        // The shortened list keeps one entry per stored value in the same order,
                        // including unchanged values and nulls, so positions in it still match
                        // lUserChoice and lDeafultValue in the profile.
                        var correctrate = new ObservableCollection<string>();
                        foreach (var framerate in frate)
                        {
                            // Five-character frame rates are shown in a shorter form. A value
                            // ending in "000" loses those three zeros, so "25000" becomes "25". Any
                            // other value gets a comma after the second digit, so "29970" becomes
                            // "29,970".
                            if (framerate != null && framerate.Length == 5)
                            {
                                if (framerate.EndsWith("000"))
                                {
                                    correctrate.Add(framerate.Remove(framerate.Length - 3));
                                }
                                else
                                {
                                    var rate = new [] { framerate[0], framerate[1], ',', framerate[2], framerate[3], framerate[4] };
                                    correctrate.Add(new string(rate));
                                }
                            }
                            else if (framerate != null && framerate.Length == 6)
                            {
                                // Six-character values follow the same rule with the comma after
                                // the third digit: "120000" becomes "120" and "119880" becomes
                                // "119,880".
                                if (framerate.EndsWith("000"))
                                {
                                    correctrate.Add(framerate.Remove(framerate.Length - 3));
                                }
                                else
                                {
                                    var rate = new [] { framerate[0], framerate[1], framerate[2], ',', framerate[3], framerate[4], framerate[5] };
                                    correctrate.Add(new string(rate));
                                }
                            }
                            else
                            {
                                // Values of any other length pass through unchanged, so "2500"
                                // stays "2500".
                                correctrate.Add(framerate);
                            }
                        }
                        return correctrate;
                    }
                }
                return frameRates;
            }
        }

        public object FrameRateSelected
        {
            get
            {
                // lUserChoice is a position in the shortened FrameRates list. On -1 or a position
                // past its end, the getter shows KeepFramerateDefault, which is the ON or OFF text
                // depending on the profile's bChangeFrameRate default.
                int userChoice = (int)VideoProfileElement.Element("m_CmDevice/vDeviceFrameRate")["lUserChoice"];
                var elements = (ObservableCollection<string>)FrameRates;
                if (userChoice == -1 || userChoice >= elements.Count)
                {
                    return KeepFramerateDefault;
                }
                return elements[userChoice];
            }
            set
            {
                var elements = (ObservableCollection<string>)FrameRates;
                string elementSelected = value.ToString();
                // The bound value must be one of the shortened strings; any other text gives
                // IndexOf -1, which is stored as no choice.
                int position = elements.IndexOf(elementSelected);
                VideoProfileElement.Element("m_CmDevice/vDeviceFrameRate")["lUserChoice"] = position;
                OnPropertyChanged("FrameRateSelected");
            }
        }

        public object FrameRateDefault
        {
            get
            {
                // lDeafultValue is taken as a position in the shortened list, so a default of 0
                // over the stored values "25000" and "29970" gives "25".
                int defValue = (int)VideoProfileElement.Element("m_CmDevice/vDeviceFrameRate")["lDeafultValue"];
                var rates = (ObservableCollection<string>)FrameRates;
                return rates[defValue];
            }
        }

        public object FrameRatesVisibility
        {
            get
            {
                // Returned boxed as stored; the Changeable getter casts it to bool.
                return VideoProfileElement.Element("m_CmDevice/vDeviceFrameRate")["hrVisible"];
            }
        }

        /// <summary>
        /// Editable only when the profile marks the setting both changeable and visible and the
        /// source frame rate is not kept. Any failed cast, such as a missing flag, yields false.
        /// The setter holds the keep lock here and leaves the profile's own flag as it is.
        /// </summary>
        public object FrameRatesChangeable
        {
            get
            {
                try
                {
                    // Because && short-circuits, a false lock returns at once without reading the
                    // profile's flags.
                    return _frameRatesChangeable && ((bool) VideoProfileElement.Element("m_CmDevice/vDeviceFrameRate")["hrChangeable"]) && ((bool)FrameRatesVisibility);
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                _frameRatesChangeable = (bool)value;
                OnPropertyChanged("FrameRatesChangeable");
            }
        }

        
        /// <summary>
        /// Minimum of the bitrate range, read as a double from the iBitrate child of the video
        /// encoder that m_lChoice picks; VideoBitrateMax reads maxValue the same way.
        /// </summary>
        public object VideoBitrateMin
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmVideo/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmVideo/vEncoders")["m_lChoice"];

                return Convert.ToDouble(encoders[selectedcodec].Child("iBitrate")["minValue"]);
            }
        }

        public object VideoBitrateMax
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmVideo/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmVideo/vEncoders")["m_lChoice"];

                return Convert.ToDouble(encoders[selectedcodec].Child("iBitrate")["maxValue"]);
            }
        }

        public object VideoBitrateValue
        {
            get
            {
                IList<VideoProfileElement> all_encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmVideo/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmVideo/vEncoders")["m_lChoice"];

                // Unlike Min and Max, this guards against a missing encoder choice by returning
                // VideoBitrateDefault, which is 0 then.
                if (selectedcodec == -1 || selectedcodec >= all_encoders.Count)
                {
                    return VideoBitrateDefault;
                }
                // The stored value is converted to double, so a stored 1500 comes back as 1500.0,
                // the same type as the Min and Max bounds.
                return Convert.ToDouble(all_encoders[selectedcodec].Child("iBitrate")["value"]);
            }
            set
            {
                IList<VideoProfileElement> all_encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmVideo/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmVideo/vEncoders")["m_lChoice"];

                int selected_bitrate = 0;
                // Convert.ToInt32 rounds a double to the nearest integer, with halves going to the
                // even neighbour, so 1500.6 stores 1501 and 2.5 stores 2.
                selected_bitrate = Convert.ToInt32(value);

                // With no encoder chosen there is no bitrate to store.
                if (selectedcodec != -1 && selectedcodec < all_encoders.Count)
                    all_encoders[selectedcodec].Child("iBitrate")["value"] = selected_bitrate;
                // The notification is raised even when no encoder was chosen and nothing was
                // stored.
                OnPropertyChanged("VideoBitrateValue");
            }
        }

        public object VideoBitrateDefault
        {
            get
            {
                IList<VideoProfileElement> all_encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmVideo/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmVideo/vEncoders")["m_lChoice"];

                if (selectedcodec == -1 || selectedcodec >= all_encoders.Count)
                {
                    return 0.0;
                }
                // defValue of the chosen encoder's iBitrate, as a double. Reset writes it back
                // through VideoBitrateValue, which rounds it to an int.
                return Convert.ToDouble(all_encoders[selectedcodec].Child("iBitrate")["defValue"]);
            }
        }

        public object ResizeModes
        {
            get
            {
                // Built like Resolutions, from the sName of each eResizeMode child; dwUserChoice
                // and dwDefPropIndex are positions in this list.
                IList<VideoProfileElement> all_modes = VideoProfileElement.ElementChilds("m_CmFile/eResizeMode");
                var modes = new ObservableCollection<string>();
                foreach (VideoProfileElement mode in all_modes)
                {
                    object sname = mode["sName"];
                    if (sname != null)
                    {
                        modes.Add(sname.ToString());
                    }
                }
                return modes;
            }
        }

        public object ResizeModesSelected
        {
            get
            {
                // Any negative choice, not only -1, falls back to the profile's default index
                // before the lookup.
                int choice = (int)VideoProfileElement.Element("m_CmFile/eResizeMode")["dwUserChoice"];
                if (choice < 0)
                {
                    choice = (int)VideoProfileElement.Element("m_CmFile/eResizeMode")["dwDefPropIndex"];
                }
                var modes = (ObservableCollection<string>)ResizeModes;
                return modes[choice];
            }
            set
            {
                var modes = (ObservableCollection<string>)ResizeModes;
                string mode = value.ToString();
                int choice = modes.IndexOf(mode);
                // A value not in the list stores -1, which the getter then shows as the default
                // mode.
                VideoProfileElement.Element("m_CmFile/eResizeMode")["dwUserChoice"] = choice;
                OnPropertyChanged("ResizeModesSelected");
            }
        }

        public object ResizeModesDefault
        {
            get
            {
                // This default index is also what the KeepResolutionSelected setter writes when
                // resizing is switched back on.
                int choice = (int)VideoProfileElement.Element("m_CmFile/eResizeMode")["dwDefPropIndex"];
                var modes = (ObservableCollection<string>)ResizeModes;
                return modes[choice];
            }
        }

        public object ResizeModesVisibility
        {
            get
            {
                return VideoProfileElement.Element("m_CmFile/eResizeMode")["hrVisible"];
            }
        }

        /// <summary>
        /// Like FrameRatesChangeable, the setter holds the keep lock here and leaves the profile's
        /// own flag as it is.
        /// </summary>
        public object ResizeModesChangeable
        {
            get
            {
                try
                {
                    return _resizeModesChangeable && ((bool) VideoProfileElement.Element("m_CmFile/eResizeMode")["hrChangeable"]) && ((bool)ResizeModesVisibility);
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                _resizeModesChangeable = (bool)value;
                OnPropertyChanged("ResizeModesChangeable");
            }
        }

        /// <summary>
        /// Lists the sName of each eStereoMode child under the chosen audio encoder, so the list
        /// changes whenever that encoder's m_lChoice does.
        /// </summary>
        public object AudioChannels
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];

                var channels = new ObservableCollection<string>();
                // The eStereoMode children come in profile order, and dwUserChoice and
                // dwDeafultMode are positions in that order.
                IList<VideoProfileElement> all_modes = encoders[selectedcodec].Child("eStereoMode").Childs;
                foreach (VideoProfileElement mode in all_modes)
                {
                    object sname = mode["sName"];
                    if (sname != null)
                    {
                        channels.Add(sname.ToString());
                    }
                }
                return channels;
            }
        }

        public object AudioChannelSelected
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var channels = (ObservableCollection<string>)AudioChannels;
                // The choice is stored on each encoder's own eStereoMode child, so every audio
                // encoder keeps its own channel selection.
                int selected = (int)encoders[selectedcodec].Child("eStereoMode")["dwUserChoice"];
                if (selected == -1 || selected >= channels.Count)
                {
                    // A stored -1, or a position past the list, shows the encoder's default mode
                    // instead.
                    return AudioChannelDefault;
                }
                return channels[selected];
            }
            set
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var channels = (ObservableCollection<string>)AudioChannels;
                // A value not in the list stores -1, which the getter then shows as the default.
                encoders[selectedcodec].Child("eStereoMode")["dwUserChoice"] = channels.IndexOf(value.ToString());
                OnPropertyChanged("AudioChannelSelected");
            }
        }

        public object AudioChannelDefault
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var channels = (ObservableCollection<string>)AudioChannels;
                // dwDeafultMode is taken as a position in the AudioChannels list, so a stored 1
                // gives the second listed mode.
                int selected = (int)encoders[selectedcodec].Child("eStereoMode")["dwDeafultMode"];
                return channels[selected];
            }
        }

        public object AudioChannelsVisibility
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                // Visibility and changeability are read per encoder as well, so switching the
                // audio encoder can hide or lock this control.
                return encoders[selectedcodec].Child("eStereoMode")["hrVisible"];
            }
        }

        public object AudioChannelsChangeable
        {
            get
            {
                try
                {
                    IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                    int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                    // Any exception in the lookup or the casts, such as a bad encoder index or a
                    // missing flag, makes the control read as not editable.
                    return ((bool) encoders[selectedcodec].Child("eStereoMode")["hrChangeable"]) && ((bool)AudioChannelsVisibility);
                }
                catch
                {
                    return false;
                }
            }
        }

        public object AudioBitrates
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];

                // Returns the stored vlValues object itself, with no shortening of the kind
                // FrameRates applies; the Selected and Default getters cast it to a list of
                // strings.
                return encoders[selectedcodec].Child("vBitrate")["vlValues"];
            }
        }

        public object AudioBitratesSelected
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var bitrates = (ObservableCollection<string>)AudioBitrates;
                // lUserChoice sits on the chosen encoder's vBitrate child, so each encoder has its
                // own bitrate choice; -1 or out of range falls back to AudioBitratesDefault.
                int selected = (int) encoders[selectedcodec].Child("vBitrate")["lUserChoice"];
                if (selected == -1 || selected >= bitrates.Count)
                {
                    return AudioBitratesDefault;
                }
                return bitrates[selected];
            }
            set
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var bitrates = (ObservableCollection<string>)AudioBitrates;
                // An unknown value gives IndexOf -1 and is stored as no choice.
                encoders[selectedcodec].Child("vBitrate")["lUserChoice"] = bitrates.IndexOf(value.ToString());
                OnPropertyChanged("AudioBitratesSelected");
            }
        }

        public object AudioBitratesDefault
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var bitrates = (ObservableCollection<string>)AudioBitrates;
                // lDeafultValue is a position in the same list, so a stored 2 gives the third
                // listed bitrate.
                int defvalue = (int)encoders[selectedcodec].Child("vBitrate")["lDeafultValue"];
                return bitrates[defvalue];
            }
        }

        public object AudioBitratesVisibility
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                return encoders[selectedcodec].Child("vBitrate")["hrVisible"];
            }
        }

        public object AudioBitratesChangeable
        {
            get
            {
                try
                {
                    IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                    int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                    return ((bool) encoders[selectedcodec].Child("vBitrate")["hrChangeable"]) && ((bool)AudioBitratesVisibility);
                }
                catch
                {
                    return false;
                }
            }
        }

        public object AudioSamplerates
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                // Same per-encoder layout as AudioBitrates, read from the vSampletrate child and
                // returned without conversion.
                return encoders[selectedcodec].Child("vSampletrate")["vlValues"];
            }
        }

        public object AudioSampleratesSelected
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var sampleRates = (ObservableCollection<string>)AudioSamplerates;
                // Stored per encoder on vSampletrate; -1 or a position past the list shows
                // AudioSampleratesDefault.
                int selected = (int)encoders[selectedcodec].Child("vSampletrate")["lUserChoice"];
                if (selected == -1 || selected >= sampleRates.Count)
                {
                    return AudioSampleratesDefault;
                }
                return sampleRates[selected];
            }
            set
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var sampleRates = (ObservableCollection<string>)AudioSamplerates;
                // An unknown value gives IndexOf -1, which the getter then shows as the default.
                encoders[selectedcodec].Child("vSampletrate")["lUserChoice"] = sampleRates.IndexOf(value.ToString());
                OnPropertyChanged("AudioSampleratesSelected");
            }
        }

        public object AudioSampleratesDefault
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                var sampleRates = (ObservableCollection<string>)AudioSamplerates;
                // lDeafultValue is a position in the AudioSamplerates list, so a stored 0 gives
                // the first listed rate.
                int defvalue = (int)encoders[selectedcodec].Child("vSampletrate")["lDeafultValue"];
                return sampleRates[defvalue];
            }
        }

        public object AudioSampleratesVisibility
        {
            get
            {
                IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                return encoders[selectedcodec].Child("vSampletrate")["hrVisible"];
            }
        }

        public object AudioSampleratesChangeable
        {
            get
            {
                try
                {
                    IList<VideoProfileElement> encoders = VideoProfileElement.ElementChilds("m_CmFile/m_CmAudio/vEncoders");
                    int selectedcodec = (int)VideoProfileElement.Element("m_CmFile/m_CmAudio/vEncoders")["m_lChoice"];
                    return ((bool) encoders[selectedcodec].Child("vSampletrate")["hrChangeable"]) && ((bool)AudioSampleratesVisibility);
                }
                catch
                {
                    return false;
                }
            }
        }

        #region Keep Resolution

        /// <summary>
        /// A fresh two-entry list of translated texts. Position 0, the ON text, means the source
        /// resolution is kept, and position 1 is the OFF text. Setters compare against these texts,
        /// so bound values must match the current translation.
        /// </summary>
        public object KeepResolution
        {
            get
            {
                return new ObservableCollection<string>()
                {
                    TranslationManager.Instance.Translate("IDS_BTN_T0_ON").ToString(),
                    TranslationManager.Instance.Translate("IDS_BTN_T0_OFF").ToString()
                };
            }
        }

        public object KeepResolutionSelected
        {
            get
            {
                // keepIndex stops at the first resize mode whose lValue is -1, or equals the
                // number of modes if none has it. With lValues 0, 1, -1 it ends at 2.
                int keepIndex = 0;
                var resizeModes = VideoProfileElement.Element("m_CmFile/eResizeMode").Childs;
                foreach (VideoProfileElement mode in resizeModes)
                {
                    if ((int)mode["lValue"] == -1)
                        break;
                    keepIndex++;
                }

                int userChoice = (int)VideoProfileElement.Element("m_CmFile/eResizeMode")["dwUserChoice"];

                var elements = (ObservableCollection<string>)KeepResolution;
                // A stored -1 or out-of-range choice shows the OFF text and leaves both lock flags
                // as they were.
                if (userChoice == -1 || userChoice >= resizeModes.Count)
                {
                    return KeepResolutionDefault;
                }

                // Choosing the keep entry locks the resize mode and resolution controls. This
                // getter has a side effect: it sets ResizeModesChangeable and
                // ResolutionChangeable, which raises their change notifications.
                if (userChoice == keepIndex)
                {
                    ResizeModesChangeable = false;
                    ResolutionChangeable = false;
                    return elements[0];
                }

                // Any other valid mode means resizing is active, so both controls are unlocked.
                ResizeModesChangeable = true;
                ResolutionChangeable = true;
                return elements[1];
            }
            set
            {
                int keepIndex = 0;
                var resizeModes = VideoProfileElement.Element("m_CmFile/eResizeMode").Childs;
                foreach (VideoProfileElement mode in resizeModes)
                {
                    if ((int)mode["lValue"] == -1)
                        break;
                    keepIndex++;
                }

                var elements = (ObservableCollection<string>)KeepResolution;
                string elementSelected = value.ToString();
                int position = elements.IndexOf(elementSelected);

                // Position 1 (OFF) restores the profile's default resize mode. Every other
                // position, including -1 for unknown text, selects the keep mode, so with lValues
                // 0, 1, -1 the ON text stores 2.
                if (position == 1)
                    VideoProfileElement.Element("m_CmFile/eResizeMode")["dwUserChoice"] =
                        VideoProfileElement.Element("m_CmFile/eResizeMode")["dwDefPropIndex"];
                else
                    VideoProfileElement.Element("m_CmFile/eResizeMode")["dwUserChoice"] = keepIndex;

                // Only KeepResolutionSelected is announced here; the lock flags change when its
                // getter is read again.
                OnPropertyChanged("KeepResolutionSelected");
            }
        }

        public object KeepResolutionDefault
        {
            get
            {
                var elements = (ObservableCollection<string>)KeepResolution;

                // The default is the OFF text, so a reset switches resizing back to the profile's
                // default mode.
                return elements[1];
            }
        }

        public object KeepResolutionVisibility
        {
            get
            {
                return VideoProfileElement.Element("m_CmFile/eResizeMode")["hrVisible"];
            }
        }

        /// <summary>
        /// Unlike ResizeModesChangeable, this ignores _resizeModesChangeable, so the keep toggle
        /// stays editable while it locks the resize modes.
        /// </summary>
        public object KeepResolutionChangeable
        {
            get
            {
                try
                {
                    return
                        ((bool)VideoProfileElement.Element("m_CmFile/eResizeMode")["hrChangeable"]) &&
                        ((bool)ResizeModesVisibility);
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion

        #region Keep Framerate

        /// <summary>
        /// Same ON/OFF pair as KeepResolution; here ON means the source frame rate is kept.
        /// </summary>
        public object KeepFramerate
        {
            get
            {
                return new ObservableCollection<string>()
                {
                    TranslationManager.Instance.Translate("IDS_BTN_T0_ON").ToString(),
                    TranslationManager.Instance.Translate("IDS_BTN_T0_OFF").ToString()
                };
            }
        }

        public object KeepFramerateSelected
        {
            get
            {

                // A false bChangeFrameRate means the source frame rate is kept, shown as the first
                // (ON) entry. Reading this also sets FrameRatesChangeable, which locks the frame
                // rates while the source frame rate is kept.
                bool changeFrameRate = (bool)VideoProfileElement.Element("m_CmFile/bChangeFrameRate")["value"];
                var elements = (ObservableCollection<string>)KeepFramerate;
                if (!changeFrameRate)
                {
                    FrameRatesChangeable = false;
                    return elements[0];
                }
                FrameRatesChangeable = true;
                return elements[1];
            }
            set
            {
                var elements = (ObservableCollection<string>)KeepFramerate;
                string elementSelected = value.ToString();
                int position = elements.IndexOf(elementSelected);
                // ON stores false in bChangeFrameRate; OFF or any unknown text stores true.
                if (position == 0)
                {
                    VideoProfileElement.Element("m_CmFile/bChangeFrameRate")["value"] = false;
                }
                else
                {
                    VideoProfileElement.Element("m_CmFile/bChangeFrameRate")["value"] = true;
                }
                OnPropertyChanged("KeepFramerateSelected");
            }
        }

        public object KeepFramerateDefault
        {
            get
            {
                var elements = (ObservableCollection<string>)KeepFramerate;
                // defValue has the same inverted meaning: false gives the ON text.
                bool bdefault = (bool)VideoProfileElement.Element("m_CmFile/bChangeFrameRate")["defValue"];
                if (!bdefault)
                {
                    return elements[0];
                }
                return elements[1];
            }
        }

        public object KeepFramerateVisibility
        {
            get
            {
                return VideoProfileElement.Element("m_CmFile/bChangeFrameRate")["hrVisible"];
            }
        }

        /// <summary>
        /// This does not consult _frameRatesChangeable, so the keep toggle stays editable while it
        /// locks the frame rates.
        /// </summary>
        public object KeepFramerateChangeable
        {
            get
            {
                try
                {
                    return
                        ((bool)VideoProfileElement.Element("m_CmFile/bChangeFrameRate")["hrChangeable"]) &&
                        ((bool)KeepFramerateVisibility);
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion

        #region Image Calculations

        /// <summary>
        /// Translated names of every eImageEnhanceMode child that has an sName, hidden ones
        /// included.
        /// </summary>
        public object ImageCalculationsOriginal
        {
            get
            {
                IList<VideoProfileElement> all_modes = VideoProfileElement.ElementChilds("m_CmFile/eImageEnhanceMode");
                var modes = new ObservableCollection<string>();
                foreach (VideoProfileElement mode in all_modes)
                {
                    object sname = mode["sName"];
                    if (sname != null)
                    {
                        modes.Add(TranslateImageCalculation(mode));
                    }
                }
                return modes;
            }
        }
        public object ImageCalculations
        {
            get
            {
                IList<VideoProfileElement> all_modes = VideoProfileElement.ElementChilds("m_CmFile/eImageEnhanceMode");
                var modes = new ObservableCollection<string>();
                foreach (VideoProfileElement mode in all_modes)
                {
                    object sname = mode["sName"];
                   
                    // The cast runs before the name check, so every child must hold a boolean
                    // hrVisible; only modes with true are listed.
                    bool visible = (bool)mode["hrVisible"];
                    if (sname != null)
                    {
                        if (visible)
                            modes.Add(TranslateImageCalculation(mode));
                    }
                }
                return modes;
            }
        }
        public object ImageCalculationsSelected
        {
            get
            {
                // dwUserChoice counts all children, hidden ones included, so it need not match a
                // position in the filtered ImageCalculations list; the getter translates that
                // child directly.
                int choice = (int)VideoProfileElement.Element("m_CmFile/eImageEnhanceMode")["dwUserChoice"];
                IList<VideoProfileElement> modes = VideoProfileElement.ElementChilds("m_CmFile/eImageEnhanceMode");
                if (choice == -1 || choice >= modes.Count)
                {
                    return ImageCalculationsDefault;
                }
                return TranslateImageCalculation(modes[choice]);
            }
            set
            {
                IList<VideoProfileElement> all_modes = VideoProfileElement.ElementChilds("m_CmFile/eImageEnhanceMode");
                int i = 0;
                object sname;
                // Finds the first mode whose translated name contains the bound text, so order
                // matters when one name contains another. If none matches, i ends at the number of
                // modes and the getter then shows the default.
                foreach (VideoProfileElement mode in all_modes)
                {
                    sname = TranslateImageCalculation(mode);
                    if (sname != null && sname.ToString().Contains(value.ToString()))
                    {
                        break;
                    }
                    i++;
                }
                VideoProfileElement.Element("m_CmFile/eImageEnhanceMode")["dwUserChoice"] = i;
                OnPropertyChanged("ImageCalculationsSelected");
            }
        }

        public object ImageCalculationsDefault
        {
            get
            {
                // dwDefPropIndex is a position among all children, hidden ones included.
                int defvalue = (int)VideoProfileElement.Element("m_CmFile/eImageEnhanceMode")["dwDefPropIndex"];
                IList<VideoProfileElement> modes = VideoProfileElement.ElementChilds("m_CmFile/eImageEnhanceMode");
                return TranslateImageCalculation(modes[defvalue]);
            }
        }

        /// <summary>
        /// Picks a display name from the element's string form. The first of BALANCED, FAST, BEST
        /// and OFF found in it picks a resource key, so a form containing both BEST and OFF uses
        /// the BEST key. The translation is used unless it is null or still contains the key; then
        /// sName is shown, as it is for elements matching none of the words.
        /// </summary>
        private string TranslateImageCalculation(VideoProfileElement element)
        {
            string elementstring = element.ToString();
            object sname = element["sName"];
            if (elementstring != null && elementstring.Contains("BALANCED"))
            {
                string translation = TranslationManager.Instance.Translate("IDS_PRF_D0_IMAGEENHANCEMODE_BALANCED").ToString();
                if (translation != null && !translation.Contains("IDS_PRF_D0_IMAGEENHANCEMODE_BALANCED"))
                    return translation;
                return sname.ToString();
            }
            if (elementstring != null && elementstring.Contains("FAST"))
            {
                string translation = TranslationManager.Instance.Translate("IDS_PRF_D0_IMAGEENHANCEMODE_FAST").ToString();
                if (translation != null && !translation.Contains("IDS_PRF_D0_IMAGEENHANCEMODE_FAST"))
                    return translation;
                return sname.ToString();
            }
            if (elementstring != null && elementstring.Contains("BEST"))
            {
                string translation = TranslationManager.Instance.Translate("IDS_PRF_D0_IMAGEENHANCEMODE_BEST").ToString();
                if (translation != null && !translation.Contains("IDS_PRF_D0_IMAGEENHANCEMODE_BEST"))
                    return translation;
                return sname.ToString();
            }
            if (elementstring != null && elementstring.Contains("OFF"))
            {
                string translation = TranslationManager.Instance.Translate("IDS_PRF_D0_IMAGEENHANCEMODE_OFF").ToString();
                if (translation != null && !translation.Contains("IDS_PRF_D0_IMAGEENHANCEMODE_OFF"))
                    return translation;
                return sname.ToString();
            }
            return sname.ToString();
        }

        public object ImageCalculationsVisibility
        {
            get
            {
                return VideoProfileElement.Element("m_CmFile/eImageEnhanceMode")["hrVisible"];
            }
        }

        public object ImageCalculationsChangeable
        {
            get
            {
                try
                {
                    return ((bool)VideoProfileElement.Element("m_CmFile/eImageEnhanceMode")["hrChangeable"]) && ((bool)ImageCalculationsVisibility);
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion

        #region File Split

        /// <summary>
        /// Fixed choices shown as text: "-" means no splitting and is stored as 0, and the rest are
        /// parsed as whole numbers.
        /// </summary>
        public object FileSplitSizes
        {
            get
            {
                return new ObservableCollection<string>()
                {
                    "-",
                    "256",
                    "512",
                    "1024",
                    "2048",
                    "4096",
                    "8192",
                    "16384"
                };
            }
        }

        public object FileSplitSizesSelected
        {
            get
            {
                // Unboxed straight to int, so the profile must hold an int. Zero or a negative
                // value shows "-", and any positive value shows as its number even when it is not
                // a listed size, so 300 shows "300".
                int value = (int)VideoProfileElement.Element("m_CmFile/llSplittingSize")["value"];
                if (value <= 0)
                    return "-";
                return value.ToString();
            }
            set
            {
                var elements = (ObservableCollection<string>)FileSplitSizes;
                string elementSelected = value.ToString();
                int position = elements.IndexOf(elementSelected);
                // Only "-" at position 0 stores 0; every other text, listed or not, goes through
                // int.Parse, which throws on non-numeric text.
                if (position == 0)
                {
                    VideoProfileElement.Element("m_CmFile/llSplittingSize")["value"] = 0;
                }
                else
                {
                    VideoProfileElement.Element("m_CmFile/llSplittingSize")["value"] = int.Parse(elementSelected);
                }
                OnPropertyChanged("FileSplitSizesSelected");
            }
        }

        public object FileSplitSizesDefault
        {
            get
            {
                // Returned boxed as stored. Reset passes it to the Selected setter, which uses its
                // string form, so a default of 0 becomes "0", is not found in the list, and is
                // parsed back to 0.
                return VideoProfileElement.Element("m_CmFile/llSplittingSize")["defValue"];
            }
        }

        public object FileSplitSizesVisibility
        {
            get
            {
                return VideoProfileElement.Element("m_CmFile/llSplittingSize")["hrVisible"];
            }
        }

        public object FileSplitSizesChangeable
        {
            get
            {
                try
                {
                    return
                        ((bool)VideoProfileElement.Element("m_CmFile/llSplittingSize")["hrChangeable"]) &&
                        ((bool)FileSplitSizesVisibility);
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion

        #region Encoding Quality

        public bool QualityOptionIsVisible
        {
            get
            {
                // Read from the main view model's current video information on every access, not
                // stored here.
                return ViewModelMain.VMMain.VideoContainer.VideoInformation.QualityIsInProfile;
            }
            set
            {
                // The setter ignores the assigned value and only raises the notification, so
                // bindings read the getter again.
                OnPropertyChanged("QualityOptionIsVisible");
            }
        }

        /// <summary>
        /// Backed by _qualityOptionIsEnabled, which starts true; unlike QualityOptionIsVisible it
        /// keeps the assigned value.
        /// </summary>
        public bool QualityOptionIsEnabled
        {
            get
            {
                return _qualityOptionIsEnabled;
            }

            set
            {
                _qualityOptionIsEnabled = value;
                OnPropertyChanged("QualityOptionIsEnabled");
            }
        }

        #endregion

        #region Nondisplayed properties

        /// <summary>
        /// Plain notifying flag backed by _visibility; it does not touch the profile.
        /// </summary>
        public bool Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                OnPropertyChanged("Visibility");
            }
        }

        #endregion
        
        #region Reset Command

        public ICommand ResetCommand
        {
            get
            {
                // Built once on first access and reused after that.
                if (_resetCommand == null)
                {
                    _resetCommand = new RelayCommand(ExecuteResetCommand);
                }

                return _resetCommand;
            }
        }

        /// <summary>
        /// Assigns each Default to its Selected property through the setters, so the profile is
        /// updated and a notification is raised for each. The video bitrate and audio defaults come
        /// from the encoders chosen at the time of the call. KeepResolutionSelected runs after
        /// ResizeModesSelected and writes the same dwDefPropIndex again, and the lock flags wait
        /// until the keep getters are read.
        /// </summary>
        private void ExecuteResetCommand(object parameter)
        {
            // ResolutionDefault is the OFF text, normally not a resolution name, so this stores
            // -1.
            ResolutionSelected = ResolutionDefault;
            FrameRateSelected = FrameRateDefault;
            VideoBitrateValue = VideoBitrateDefault;
            ResizeModesSelected = ResizeModesDefault;
            AudioChannelSelected = AudioChannelDefault;
            AudioBitratesSelected = AudioBitratesDefault;
            AudioSampleratesSelected = AudioSampleratesDefault;
            KeepResolutionSelected = KeepResolutionDefault;
            // Restores bChangeFrameRate to its defValue by passing the matching ON or OFF text
            // through the setter.
            KeepFramerateSelected = KeepFramerateDefault;
            ImageCalculationsSelected = ImageCalculationsDefault;
            FileSplitSizesSelected = FileSplitSizesDefault;
        }
        #endregion
    }
}
