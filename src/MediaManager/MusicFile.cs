using System;

using System.IO;

using System.Xml.Serialization;
using WMFMetadataReader;

namespace MediaManager {
    /// <summary>
    /// Picks the attribute of a song that a playlist groups it by.
    /// </summary>
    public delegate string GetMusicAttribute(MusicFile msf);

    [Serializable]
    public class MusicFile : CommonMedia {
        private string m_strArtist;
        private string m_strAlbum;
        private string m_strGenre;
        private string m_strComposer;

        [XmlAttribute(AttributeName = "Artist")]
        public string Artist {
            get { return m_strArtist; }
            set { m_strArtist = value; }
        }

        [XmlAttribute(AttributeName = "Album")]
        public string Album {
            get { return m_strAlbum; }
            set { m_strAlbum = value; }
        }

        [XmlAttribute(AttributeName = "Genre")]
        public string Genre {
            get { return m_strGenre; }
            set { m_strGenre = value; }
        }

        [XmlAttribute(AttributeName = "Composer")]
        public string Composer {
            get { return m_strComposer; }
            set { m_strComposer = value; }
        }

        /// <summary>
        /// For a missing file, size stays 0 and no tags are read.
        /// </summary>
        public MusicFile(string filename, MediaLoacationType MediaLocType)
            : base(filename, MediaLocType) {
            if (!File.Exists(filename)) {
                return;
            }

            FileInfo fi = new FileInfo(filename);
            m_nSize = (uint)fi.Length;
            m_strLocation = fi.FullName;
            ReadMusicTags(filename);
        }
        public MusicFile() { }
        /// <summary>
        /// Any reader error is swallowed, and fields set before the failure keep their values.
        /// </summary>
        public void ReadMusicTags(string strFileFullPath) {
            try {
                MetaDataReader reader = new MetaDataReader();
                reader.Open(strFileFullPath);
                m_strArtist = reader.GetFieldByName("Author");
                m_strAlbum = reader.GetFieldByName("WM/AlbumTitle");
                m_strGenre = reader.GetFieldByName("WM/Genre");
                m_strComposer = reader.GetFieldByName("WM/Composer");
                reader.Close();
            } catch (Exception) {
            }
        }
        /// <summary>
        /// Builds the path in the device's MUSIC folder, so "E:" gives "E:\MUSIC\song.mp3". strPath
        /// must be non-empty.
        /// </summary>
        public override string GetLocation(string strPath) {
            string strLocation = strPath;
            if ('\\' != strLocation[strLocation.Length - 1]) {
                strLocation += "\\";
            }
            strLocation += "MUSIC\\" + m_strFileName;
            return (strLocation);
        }
    }
}
