using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FamilyShow;
using MediaManager.Media;

namespace MediaManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // Music, video and photo, in that order; each file is sorted into its list by these.
        private FilterEntry[] filters = new FilterEntry[]
        {
            new FilterEntry("Music files", "*.mp3;*.wma"),
            new FilterEntry("Video files", "*.avi;*.wmv;*.mpg;*.mp4"),
            new FilterEntry("Photo files", "*.jpg;*.bmp;*.png;*.gif")
        };

        private string dataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MediaManager");
        private MediaCollection<MusicFile> musics;
        private MediaCollection<Video> videos;
        private MediaCollection<Photo> photos;

        public MainWindow()
        {
            InitializeComponent();

            musics = MediaCollection<MusicFile>.Load(Path.Combine(dataFolder, "Music.xml"));
            videos = MediaCollection<Video>.Load(Path.Combine(dataFolder, "Videos.xml"));
            photos = MediaCollection<Photo>.Load(Path.Combine(dataFolder, "Photos.xml"));
            musicList.ItemsSource = musics;
            videoList.ItemsSource = videos;
            photoList.ItemsSource = photos;

            foreach (string field in new string[] { "Artist", "Album", "Genre", "Composer" })
            {
                Column column = new Column();
                column.Field = field;
                column.Description = field;
                columnComboBox.Items.Add(column);
            }
            columnComboBox.SelectedIndex = 0;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Directory.CreateDirectory(dataFolder);
            musics.Save(Path.Combine(dataFolder, "Music.xml"));
            videos.Save(Path.Combine(dataFolder, "Videos.xml"));
            photos.Save(Path.Combine(dataFolder, "Photos.xml"));
        }

        /// <summary>
        /// Files whose extension none of the filters names are left out.
        /// </summary>
        private void AddFile(string strPath)
        {
            string strExtension = "*" + Path.GetExtension(strPath).ToLowerInvariant();
            if (0 <= Array.IndexOf(filters[0].Extention.Split(';'), strExtension))
                musics.Add(new MusicFile(strPath, MediaLoacationType.Computer));
            else if (0 <= Array.IndexOf(filters[1].Extention.Split(';'), strExtension))
                videos.Add(new Video(strPath, MediaLoacationType.Computer));
            else if (0 <= Array.IndexOf(filters[2].Extention.Split(';'), strExtension))
                photos.Add(new Photo(strPath, MediaLoacationType.Computer));
        }

        private void addFilesButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> entries = new List<string>();
            foreach (FilterEntry entry in filters)
                entries.Add(entry.Display + "|" + entry.Extention);
            if (!MediaManagerCoreWrapper.SelectFile(String.Join("|", entries))) return;

            StringBuilder strPath = new StringBuilder(256);
            uint n;
            while (MediaManagerCoreWrapper.GetNextFile(strPath, out n))
                AddFile(strPath.ToString());
        }

        private void addFolderButton_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder strDir = new StringBuilder(256);
            if (!MediaManagerCoreWrapper.SelectDirectory(strDir)) return;
            foreach (string strPath in Directory.GetFiles(strDir.ToString()))
                AddFile(strPath);
        }

        private ListBox SelectedList()
        {
            return ((TabItem)tabControl.SelectedItem).Content as ListBox;
        }

        private CommonMedia SelectedMedia()
        {
            return SelectedList().SelectedItem as CommonMedia;
        }

        /// <summary>
        /// The device's root folder, or null when no device is found.
        /// </summary>
        private string DeviceRoot()
        {
            StringBuilder strRoot = new StringBuilder(256);
            return MediaManagerCoreWrapper.GetUsbInfo(strRoot) ? strRoot.ToString() : null;
        }

        private void renameButton_Click(object sender, RoutedEventArgs e)
        {
            CommonMedia item = SelectedMedia();
            if (item == null) return;
            RenameDialog dialog = new RenameDialog(Path.GetFileName(item.Location));
            dialog.Owner = this;
            if (dialog.ShowDialog() != true || dialog.NewFilename == dialog.OldFilename) return;

            string strNewPath = Path.Combine(Path.GetDirectoryName(item.Location), dialog.NewFilename);
            File.Move(item.Location, strNewPath);
            item.Location = strNewPath;
            SelectedList().Items.Refresh();
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            CommonMedia item = SelectedMedia();
            if (item != null && item.DeleteFile())
                ((IList)SelectedList().ItemsSource).Remove(item);
        }

        private void propertiesButton_Click(object sender, RoutedEventArgs e)
        {
            CommonMedia item = SelectedMedia();
            if (item != null) MediaManagerCoreWrapper.ShowFileProperties(item.Location);
        }

        private void openLocationButton_Click(object sender, RoutedEventArgs e)
        {
            CommonMedia item = SelectedMedia();
            if (item != null) MediaManagerCoreWrapper.OpenLocation(Path.GetDirectoryName(item.Location));
        }

        private void copyButton_Click(object sender, RoutedEventArgs e)
        {
            CommonMedia item = SelectedMedia();
            string strRoot = DeviceRoot();
            if (item == null || strRoot == null) return;
            string strTarget = item.GetLocation(strRoot);
            Directory.CreateDirectory(Path.GetDirectoryName(strTarget));
            File.Copy(item.Location, strTarget);
        }

        private void savePlaylistButton_Click(object sender, RoutedEventArgs e)
        {
            Column column = columnComboBox.SelectedItem as Column;
            string strRoot = DeviceRoot();
            if (column == null || strRoot == null) return;
            MediaManagerCoreWrapper.SaveMP3Playlist(column.Field, strRoot[0], column.Field, musics);
        }

        private void showPlaylistButton_Click(object sender, RoutedEventArgs e)
        {
            Column column = columnComboBox.SelectedItem as Column;
            string strRoot = DeviceRoot();
            if (column == null || strRoot == null) return;
            Dictionary<string, Collection<string>> CatItems = new Dictionary<string, Collection<string>>();
            MediaManagerCoreWrapper.GetAllItems(column.Field, strRoot[0], CatItems);

            playlistTreeView.Items.Clear();
            foreach (KeyValuePair<string, Collection<string>> cat in CatItems)
            {
                TreeViewItem node = new TreeViewItem();
                node.Header = cat.Key;
                node.ItemsSource = cat.Value;
                playlistTreeView.Items.Add(node);
            }
        }

        /// <summary>
        /// A newly selected video is loaded stopped, so only Play and Restart are enabled.
        /// </summary>
        private void videoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Video video = videoList.SelectedItem as Video;
            if (video == null) return;
            player.Source = new Uri(video.Location);
            player.StopVideo();
        }

        private void playButton_Click(object sender, RoutedEventArgs e)
        {
            player.PlayVideo();
        }

        private void pauseButton_Click(object sender, RoutedEventArgs e)
        {
            player.PauseVideo();
        }

        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            player.StopVideo();
        }

        private void restartButton_Click(object sender, RoutedEventArgs e)
        {
            player.RestartVideo();
        }
    }
}
