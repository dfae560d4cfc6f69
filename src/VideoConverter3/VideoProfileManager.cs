using System;
using System.Collections.Generic;
using System.Linq;
using VideoConverter3;
using System.IO;
using VideoConverter3.Utils;
using System.Collections.ObjectModel;
using System.Xml.XPath;
using VideoConverter3.Properties;
using Ralbevel.Localization;
using Ralbevel.Exceptions;

namespace VideoConverter3
{
    class VideoProfileManager
    {
        public static ObservableCollection<VideoProfile> Profiles = new ObservableCollection<VideoProfile>();

        public static VideoProfile _currentProfile;
        private static EventHandler languageChanged = delegate(object obj, EventArgs e)
        {
            foreach (VideoProfile profile in Profiles)
            {
                profile.LoadMetaInformations();
            }
        };

        /// <summary>
        /// Setting a profile loads its XML document and subscribes the LanguageChanged handler,
        /// once however often the profile is set, so a language change reloads every profile's
        /// metadata once.
        /// </summary>
        public static VideoProfile CurrentProfile
        {
            set
            {
                _currentProfile = value;
                _currentProfile.Load();
                TranslationManager.Instance.LanguageChanged -= languageChanged;
                TranslationManager.Instance.LanguageChanged += languageChanged;
            }

            get
            {
                return _currentProfile;
            }
        }

        public static void Load()
        {
            // Does nothing until a profile has been selected.
            if (VideoProfileManager._currentProfile != null)
            {
                _currentProfile.Load();
            }
        }

        public static void Load(string path)
        {
            // Each file is kept only if its metadata loads; a file that throws is skipped without
            // a trace.
            string[] files = Directory.GetFiles(path);
            foreach (string file in files)
            {
                VideoProfile profile = new VideoProfile(file);
                try
                {
                    profile.LoadMetaInformations();
                }
                catch
                {
                    continue;
                }
                VideoProfileManager.Profiles.Add(profile);
            }
            {
                // Falls back to the first profile when the saved name is missing or matches none;
                // with no loadable files, the profiles are reported missing.
                if (VideoProfileManager.Profiles.Count == 0)
                {
                    throw new MissingComponentException(path);
                }
                string profileName = VideoConverter3.Properties.Settings.Default.Profile;
                if (profileName != null)
                {
                    if (VideoProfileManager.GetProfileWithName(profileName) != null)
                    {
                        VideoProfileManager.CurrentProfile = GetProfileWithName(profileName);
                        return;
                    }
                    VideoProfileManager.CurrentProfile = VideoProfileManager.Profiles[0];
                }
                else
                {
                    VideoProfileManager.CurrentProfile = VideoProfileManager.Profiles[0];
                }
            }
        }

        public static ObservableCollection<String> Categorys
        {
            get
            {
                ObservableCollection<String> tmp = new ObservableCollection<String>();
                foreach (VideoProfile profile in Profiles)
                {
                    foreach (String category in profile.Categorys)
                    {
                        // Only an equal category is dropped, so "Web" is still added after "Web
                        // Video".
                        if (!tmp.Contains(category))
                        {
                            tmp.Add(category);
                        }
                    }
                }
                return tmp;
            }
        }

        public static ObservableCollection<String> CategorysIds
        {
            get
            {
                ObservableCollection<String> tmp = new ObservableCollection<String>();
                foreach (VideoProfile profile in Profiles)
                {
                    foreach (String category in profile.CategorysIds)
                    {
                        // Same test as Categorys, applied to the untranslated ids.
                        if (!tmp.Contains(category))
                        {
                            tmp.Add(category);
                        }
                    }
                }
                return tmp;
            }

        }

        public static IList<VideoProfile> GetProfileFromCategory(String category)
        {
            IList<VideoProfile> tmp = new List<VideoProfile>();
            foreach (VideoProfile profile in Profiles)
            {
                IList<string> categorys = profile.CategorysIds;
                // A profile matches when any of its ids equals the given one, so "HD" does not
                // select a profile whose id is "HD Video".
                if (categorys.Contains(category))
                {
                    tmp.Add(profile);
                }
            }
            return tmp;
        }

        public static VideoProfile GetProfileWithName(String name)
        {
            foreach (VideoProfile profile in Profiles)
            {
                // Returns the first profile with an exactly equal name, or null when none matches.
                if (profile.Name == name) return profile;
            }
            return null;
        }
    }
}
