using System;
using System.IO;
using MediaManager;
using MediaManager.Media;
using WMFMetadataReader;
using Xunit;

namespace MediaManager.Tests
{
    public class MediaTests
    {
        internal static string Data(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "Data", name);
        }

        [Fact]
        public void PhotoReadsTheFileDetails()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
            File.WriteAllBytes(file, new byte[5000]);
            Photo photo = new Photo(file, MediaLoacationType.Computer);
            Assert.Equal(5000u, photo.Size);
            Assert.Equal(Path.GetFileName(file), photo.FileName);
            Assert.Equal(Path.GetTempPath().TrimEnd('/'), photo.Path);
            Assert.Equal(File.GetLastWriteTime(file), photo.DateTime);
            File.Delete(file);
        }

        [Fact]
        public void VideoReadsItsTagsAndFallsBackToTheFileName()
        {
            Video video = new Video(Data("clip.mp4"), MediaLoacationType.Computer);
            Assert.Equal("Blue Clip", video.Title);
            Assert.Equal("00:00:02", video.Duration);
            Assert.Equal("Clip Maker", video.Actor);
            Assert.Equal(new FileInfo(Data("clip.mp4")).Length, video.Size);

            Assert.Equal("plain", new Video(Data("plain.mp4"), MediaLoacationType.Computer).Title);
        }

        [Theory]
        [InlineData("song.mp3", "Artist One", "First Album", "Jazz", "Composer One")]
        [InlineData("song.wma", "Artist Two", "Second Album", "Rock", "Composer Two")]
        public void MusicFileReadsItsTags(string name, string artist, string album, string genre, string composer)
        {
            MusicFile music = new MusicFile(Data(name), MediaLoacationType.Computer);
            Assert.Equal(artist, music.Artist);
            Assert.Equal(album, music.Album);
            Assert.Equal(genre, music.Genre);
            Assert.Equal(composer, music.Composer);
            Assert.Equal(Data(name), music.Location);
        }

        [Fact]
        public void MetaDataReaderGivesDurationAndEmptyForAMissingAttribute()
        {
            MetaDataReader reader = new MetaDataReader();
            reader.Open(Data("song.wma"));
            Assert.Equal("00:00:01", reader.GetFieldByName("Duration"));
            Assert.Equal("", reader.GetFieldByName("WM/Year"));
            reader.Close();
        }

        [Fact]
        public void GetLocationPointsIntoTheDeviceFolderOfEachKind()
        {
            Photo photo = new Photo("a.jpg", MediaLoacationType.Computer);
            Assert.Equal(@"E:\Lib\PICTURE\a.jpg", photo.GetLocation(@"E:\Lib"));
            Assert.Equal(@"E:\Lib\PICTURE\a.jpg", photo.GetLocation(@"E:\Lib\"));
            Assert.Equal(@"E:\VIDEO\b.avi", new Video("b.avi", MediaLoacationType.Computer).GetLocation("E:"));
            Assert.Equal(@"E:\MUSIC\c.mp3", new MusicFile("c.mp3", MediaLoacationType.Computer).GetLocation("E:"));
        }

        [Fact]
        public void DeleteFileRemovesTheFileAndIsFalseWhenItIsMissing()
        {
            string file = Path.GetTempFileName();
            Photo photo = new Photo(file, MediaLoacationType.Computer);
            Assert.True(photo.DeleteFile());
            Assert.False(File.Exists(file));
            Assert.False(photo.DeleteFile());
        }

        [Fact]
        public void MediaCollectionSavesAndLoadsItsItems()
        {
            string file = Path.GetTempFileName();
            MediaCollection<MusicFile> musics = new MediaCollection<MusicFile>();
            musics.Add(new MusicFile(Data("song.mp3"), MediaLoacationType.Device));
            musics.Save(file);

            MusicFile loaded = Assert.Single(MediaCollection<MusicFile>.Load(file));
            Assert.Equal(Data("song.mp3"), loaded.Location);
            Assert.Equal(musics[0].Size, loaded.Size);
            Assert.Equal(MediaLoacationType.Device, loaded.MediaLocationType);
            Assert.Equal("Artist One", loaded.Artist);
            Assert.Equal("Composer One", loaded.Composer);
            Assert.Equal(@"E:\MUSIC\song.mp3", loaded.GetLocation("E:"));
            File.Delete(file);

            Assert.Empty(MediaCollection<MusicFile>.Load(file));
        }
    }
}
