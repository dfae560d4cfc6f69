/*
 * Checks the profile registry's category and name lookups against three profiles built in memory,
 * plus a save that cannot succeed. The constructor clears the static Profiles list and adds the
 * three, and Dispose clears it again, so each test sees exactly this set and leaves nothing behind
 * in the shared static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace VideoConverter3.Tests
{
    /// <summary>
    /// Profile choice: the navigation bar lists the categories and, per category, the profiles.
    /// </summary>
    public class VideoProfileManagerTests : IDisposable
    {
        public VideoProfileManagerTests()
        {
            VideoProfileManager.Profiles.Clear();
            Add("MP4 (H.264)", "IDS_COMPUTER", "IDS_MOBILE");
            Add("AVI (Xvid)", "IDS_COMPUTER");
            Add("3GP", "IDS_PHONE");
        }

        public void Dispose()
        {
            VideoProfileManager.Profiles.Clear();
        }

        /// <summary>
        /// Builds a profile without loading any file; each display category drops the
        /// four-character IDS_ prefix and lowercases the rest, so IDS_COMPUTER becomes computer.
        /// </summary>
        private static void Add(string name, params string[] categoryIds)
        {
            VideoProfile profile = new VideoProfile(name + ".xml");
            profile.Name = name;
            profile.CategorysIds = categoryIds.ToList();
            profile.Categorys = categoryIds.Select(id => id.Substring(4).ToLower()).ToList();
            VideoProfileManager.Profiles.Add(profile);
        }

        [Fact]
        public void EachCategoryIsListedOnceAndOffersItsProfiles()
        {
            // Each category comes out once, in order of first appearance: MP4 gives COMPUTER and
            // MOBILE, AVI repeats COMPUTER, and 3GP adds PHONE.
            Assert.Equal(new[] { "IDS_COMPUTER", "IDS_MOBILE", "IDS_PHONE" }, VideoProfileManager.CategorysIds);
            Assert.Equal(new[] { "computer", "mobile", "phone" }, VideoProfileManager.Categorys);

            Assert.Equal(new[] { "MP4 (H.264)", "AVI (Xvid)" }, VideoProfileManager.GetProfileFromCategory("IDS_COMPUTER").Select(p => p.Name));
            Assert.Equal(new[] { "MP4 (H.264)" }, VideoProfileManager.GetProfileFromCategory("IDS_MOBILE").Select(p => p.Name));
            // An unknown category yields an empty sequence rather than null.
            Assert.Empty(VideoProfileManager.GetProfileFromCategory("IDS_TV"));
        }

        [Fact]
        public void AProfileIsFoundByItsExactName()
        {
            Assert.Same(VideoProfileManager.Profiles[1], VideoProfileManager.GetProfileWithName("AVI (Xvid)"));
            // Lowercase text finds nothing, so names match case-sensitively.
            Assert.Null(VideoProfileManager.GetProfileWithName("avi (xvid)"));
        }

        [Fact]
        public void AProfileThatCannotBeWrittenIsNotTakenAsSaved()
        {
            VideoProfile profile = new VideoProfile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles", "Video", "MP4_H264.xml"));
            profile.Load();
            // Points the file into a freshly named temp directory that does not exist, so writing
            // must fail; ThrowsAny also accepts subclasses of IOException such as
            // DirectoryNotFoundException.
            profile.File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "MP4_H264.xml");

            Assert.ThrowsAny<IOException>(() => profile.Save());
        }
    }
}
