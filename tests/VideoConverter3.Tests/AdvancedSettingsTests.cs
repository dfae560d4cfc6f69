/*
 * Drives ViewModelAdvancedSettings against the shipped MP4_H264 profile and reads the profile's
 * XML attributes back, checking that choices made by display text are stored as list indexes or
 * values and read back the same. Every test works on the one static current profile that the
 * constructor replaces, so the assembly attribute that turns off parallel test runs keeps one
 * test's writes out of another's. The tests cover notification order, fallbacks to defaults,
 * frame-rate text, bitrate rounding, encoder-dependent audio lists, the file-splitting dash and
 * the visible and changeable flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using VideoConverter3.ViewModel.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VideoConverter3.Tests
{
    /// <summary>
    /// The advanced settings read and write the current profile; each test starts from a fresh load
    /// of the shipped profile, set as the current one as the program does.
    /// </summary>
    public class AdvancedSettingsTests
    {
        private const string AacEncoder = "m_CmFile/m_CmAudio/vEncoders/AAC/";
        private readonly ViewModelAdvancedSettings settings = new ViewModelAdvancedSettings();

        /// <summary>
        /// xUnit builds a new instance for each test, so reloading the profile from the build
        /// output's Profiles folder gives every test an untouched profile, installed as the current
        /// one before any setting is read.
        /// </summary>
        public AdvancedSettingsTests()
        {
            VideoProfile profile = new VideoProfile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles", "Video", "MP4_H264.xml"));
            profile.Load();
            VideoProfileManager._currentProfile = profile;
        }

        /// <summary>
        /// Resolves path against the profile's root element and returns the named attribute; a
        /// wrong path makes SelectSingleNode yield null, so the call throws and the test fails
        /// loudly.
        /// </summary>
        private static XmlAttribute Attribute(string path, string name)
        {
            return VideoProfileManager.CurrentProfile.Document.DocumentElement.SelectSingleNode(path).Attributes[name];
        }

        [Fact]
        public void AChoiceSetThroughTheViewModelIsStoredInTheProfileAndShown()
        {
            var changed = new List<string>();
            // Records each notified property name in order, so the last assertion proves one
            // notification per setter, in setter order.
            settings.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            settings.FrameRateSelected = "30";
            settings.ResizeModesSelected = "Crop";
            settings.AudioBitratesSelected = "160";
            settings.VideoBitrateValue = 2500.0;

            // "30" is the fourth entry of the frame-rate list, so its index 3 is stored.
            Assert.Equal("3", Attribute("m_CmDevice/vDeviceFrameRate", "lUserChoice").Value);
            Assert.Equal("3", Attribute("m_CmFile/eResizeMode", "dwUserChoice").Value);
            Assert.Equal("2", Attribute(AacEncoder + "vBitrate", "lUserChoice").Value);
            Assert.Equal("2500", Attribute("m_CmFile/m_CmVideo/vEncoders/H264/iBitrate", "value").Value);

            Assert.Equal("30", settings.FrameRateSelected);
            Assert.Equal("Crop", settings.ResizeModesSelected);
            Assert.Equal("160", settings.AudioBitratesSelected);
            Assert.Equal(2500.0, settings.VideoBitrateValue);
            Assert.Equal(new[] { "FrameRateSelected", "ResizeModesSelected", "AudioBitratesSelected", "VideoBitrateValue" }, changed);
        }

        [Fact]
        public void ChoicesMissingOrOutOfRangeShowTheProfileDefaults()
        {
            // Read before any setter runs, so these show what the shipped profile gives by itself.
            Assert.Equal("Letterbox", settings.ResizeModesSelected);
            Assert.Equal("Stereo", settings.AudioChannelSelected);
            Assert.Equal("128", settings.AudioBitratesSelected);

            Attribute(AacEncoder + "vSampletrate", "lUserChoice").Value = "3";
            Assert.Equal("48000", settings.AudioSampleratesSelected);

            // With no video encoder chosen the bitrate reads 0, yet writing the default still
            // lands in the H264 node's value as 2000.
            Attribute("m_CmFile/m_CmVideo/vEncoders", "m_lChoice").Value = "-1";
            Assert.Equal(0.0, settings.VideoBitrateValue);
            settings.VideoBitrateValue = settings.VideoBitrateDefault;
            Assert.Equal("2000", Attribute("m_CmFile/m_CmVideo/vEncoders/H264/iBitrate", "value").Value);
        }

        [Fact]
        public void FrameRatesAreShownInFramesPerSecond()
        {
            // The cast makes Assert.Equal compare element by element; the expected text uses a
            // comma as decimal separator.
            Assert.Equal(new[] { "23,976", "25", "29,970", "30", "50", "59,940" }, (IEnumerable<string>)settings.FrameRates);
        }

        [Fact]
        public void AVideoBitrateIsStoredRoundedToTheEvenNeighbour()
        {
            // Halves go to the even neighbour: 2002.5 stores 2002, while 2003.5 stores 2004.
            settings.VideoBitrateValue = 2002.5;
            Assert.Equal("2002", Attribute("m_CmFile/m_CmVideo/vEncoders/H264/iBitrate", "value").Value);

            settings.VideoBitrateValue = 2003.5;
            Assert.Equal("2004", Attribute("m_CmFile/m_CmVideo/vEncoders/H264/iBitrate", "value").Value);
        }

        [Fact]
        public void TheAudioListsFollowTheChosenAudioEncoder()
        {
            // Choosing encoder index 1 switches the audio lists and selections to the MP3 node, as
            // the stored index below confirms.
            Attribute("m_CmFile/m_CmAudio/vEncoders", "m_lChoice").Value = "1";

            Assert.Equal(new[] { "Mono", "Stereo", "Joint stereo" }, (IEnumerable<string>)settings.AudioChannels);
            Assert.Equal(new[] { "128", "192", "256", "320" }, (IEnumerable<string>)settings.AudioBitrates);
            Assert.Equal(new[] { "44100", "48000" }, (IEnumerable<string>)settings.AudioSamplerates);
            Assert.Equal("192", settings.AudioBitratesSelected);

            settings.AudioBitratesSelected = "320";
            Assert.Equal("3", Attribute("m_CmFile/m_CmAudio/vEncoders/MP3/vBitrate", "lUserChoice").Value);
            // The AAC node's choice stays -1, so a choice is written only to the active encoder.
            Assert.Equal("-1", Attribute(AacEncoder + "vBitrate", "lUserChoice").Value);
        }

        [Fact]
        public void NoFileSplittingIsShownAsDashAndStoredAsZero()
        {
            // A splitting size of 0 is shown as "-"; setting "-" writes 0 back, while 512 is
            // stored as given.
            Assert.Equal("-", settings.FileSplitSizesSelected);

            settings.FileSplitSizesSelected = "512";
            Assert.Equal("512", Attribute("m_CmFile/llSplittingSize", "value").Value);
            Assert.Equal("512", settings.FileSplitSizesSelected);

            settings.FileSplitSizesSelected = "-";
            Assert.Equal("0", Attribute("m_CmFile/llSplittingSize", "value").Value);
            Assert.Equal("-", settings.FileSplitSizesSelected);
        }

        [Fact]
        public void ASettingIsChangeableOnlyWhileTheProfileMarksItVisibleAndChangeable()
        {
            Assert.Equal(true, settings.FrameRatesVisibility);
            Assert.Equal(true, settings.FrameRatesChangeable);

            // The keep-frame-rate lock is the view model's own; the profile's flag stays.
            settings.FrameRatesChangeable = false;
            Assert.Equal("0", Attribute("m_CmDevice/vDeviceFrameRate", "hrChangeable").Value);
            Assert.Equal(false, settings.FrameRatesChangeable);

            settings.FrameRatesChangeable = true;
            Attribute("m_CmDevice/vDeviceFrameRate", "hrVisible").Value = "1";
            // Lifting the lock does not bring changeability back here, because the getter also
            // reads the profile's hrVisible flag.
            Assert.Equal(false, settings.FrameRatesChangeable);
        }
    }
}
