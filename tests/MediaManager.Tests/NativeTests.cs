using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using MediaManager;
using MediaManager.Media;
using Xunit;

namespace MediaManager.Tests
{
    /// <summary>
    /// Runs MediaManagerCoreWrapper over the native stand-ins, which read their device folder and
    /// dialog answers from the process environment.
    /// </summary>
    public class NativeTests : IDisposable
    {
        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);
        [DllImport("libc")]
        private static extern int unsetenv(string name);

        private readonly string m_strDevice = Directory.CreateTempSubdirectory().FullName;

        public NativeTests()
        {
            setenv("MEDIAMANAGER_DEVICE", m_strDevice, 1);
        }

        public void Dispose()
        {
            unsetenv("MEDIAMANAGER_DEVICE");
            unsetenv("MEDIAMANAGER_PICK");
            Directory.Delete(m_strDevice, true);
        }

        private MediaCollection<MusicFile> Musics()
        {
            string copy = Path.Combine(m_strDevice, "copy.mp3");
            File.Copy(MediaTests.Data("song.mp3"), copy);
            MediaCollection<MusicFile> musics = new MediaCollection<MusicFile>();
            foreach (string file in new string[] { MediaTests.Data("song.mp3"), MediaTests.Data("song.wma"), copy })
                musics.Add(new MusicFile(file, MediaLoacationType.Computer));
            return musics;
        }

        [Fact]
        public void SelectFileHandsOnEachPickedFileAndSelectDirectoryTheFolder()
        {
            setenv("MEDIAMANAGER_PICK", "/m/a.mp3;/m/b.jpg", 1);
            Assert.True(MediaManagerCoreWrapper.SelectFile("Music|*.mp3;*.wma"));
            StringBuilder strPath = new StringBuilder(256);
            List<string> files = new List<string>();
            uint n;
            while (MediaManagerCoreWrapper.GetNextFile(strPath, out n))
                files.Add(strPath.ToString());
            Assert.Equal(new string[] { "/m/a.mp3", "/m/b.jpg" }, files);

            setenv("MEDIAMANAGER_PICK", "/m", 1);
            Assert.True(MediaManagerCoreWrapper.SelectDirectory(strPath));
            Assert.Equal("/m", strPath.ToString());
            unsetenv("MEDIAMANAGER_PICK");
            Assert.False(MediaManagerCoreWrapper.SelectDirectory(strPath));
        }

        [Fact]
        public void GetUsbInfoGivesTheDeviceRootAndFalseWithoutOne()
        {
            StringBuilder strRoot = new StringBuilder(256);
            Assert.True(MediaManagerCoreWrapper.GetUsbInfo(strRoot));
            Assert.Equal(m_strDevice, strRoot.ToString());
            unsetenv("MEDIAMANAGER_DEVICE");
            Assert.False(MediaManagerCoreWrapper.GetUsbInfo(strRoot));
        }

        [Fact]
        public void ShowFilePropertiesAndOpenLocationReachTheNativeSide()
        {
            MediaManagerCoreWrapper.ShowFileProperties(MediaTests.Data("song.mp3"));
            MediaManagerCoreWrapper.OpenLocation(m_strDevice);
            MediaManagerCoreWrapper.OpenLocation(Path.Combine(m_strDevice, "missing"));
        }

        [Fact]
        public void PlaylistSavedByArtistIsReadBackByArtist()
        {
            MediaCollection<MusicFile> musics = Musics();
            MediaManagerCoreWrapper.SaveMP3Playlist("Artist", 'E', "Artist", musics);

            Dictionary<string, Collection<string>> items = new Dictionary<string, Collection<string>>();
            MediaManagerCoreWrapper.GetAllItems("Artist", 'E', items);
            Assert.Equal(2, items.Count);
            Assert.Equal(new string[] { musics[0].Location, musics[2].Location }, items["Artist One"]);
            Assert.Equal(new string[] { musics[1].Location }, items["Artist Two"]);
        }

        [Fact]
        public void PlaylistOfAnotherNamePutsEverySongUnderTheCategory()
        {
            MediaCollection<MusicFile> musics = Musics();
            MediaManagerCoreWrapper.SaveMP3Playlist("Favourites", 'E', "Mixed", musics);

            Dictionary<string, Collection<string>> items = new Dictionary<string, Collection<string>>();
            MediaManagerCoreWrapper.GetAllItems("Favourites", 'E', items);
            Assert.Equal(new string[] { "Mixed" }, items.Keys);
            Assert.Equal(3, items["Mixed"].Count);
        }

        [Fact]
        public void MissingPlaylistLeavesTheDictionaryAsItWas()
        {
            Dictionary<string, Collection<string>> items = new Dictionary<string, Collection<string>>();
            items["Kept"] = new Collection<string>();
            MediaManagerCoreWrapper.GetAllItems("Nothing", 'E', items);
            Assert.Equal(new string[] { "Kept" }, items.Keys);
        }
    }
}
