/*
 * Extends the shared media record with title, duration and performer read from the file through
 * MediaInfo. These are serialized as XML attributes next to the base ones. The path constructor
 * fills in size, full path and tags only when the file exists. GetLocation builds a target path
 * for the file under a VIDEO folder of a given root.
 */
using System;

using System.IO;

using System.Xml.Serialization;
using System.Xml;
using MediaInfoLib;

namespace MediaManager {
    [Serializable]
    public class Video : CommonMedia {
        private string m_strTitle;
        private string m_strDuration;
        private string m_strActor;
        private string m_strSize;

        [XmlAttribute(AttributeName = "Title")]
        public string Title {
            get { return m_strTitle; }
            set { m_strTitle = value; }
        }

        [XmlAttribute(AttributeName = "Duration")]
        public string Duration {
            get { return m_strDuration; }
            set { m_strDuration = value; }
        }

        [XmlAttribute(AttributeName = "Actor")]
        public string Actor {
            get { return m_strActor; }
            set { m_strActor = value; }
        }

        public Video(string filename, MediaLoacationType MediaLocType)
            : base(filename, MediaLocType) {
            // For a missing file only the base fields are set, and size, tags and title keep their
            // defaults.
            if (!File.Exists(filename)) {
                return;
            }

            FileInfo fi = new FileInfo(filename);
            // The byte length is stored as a uint. The KB text uses integer division, so 2,500,000
            // bytes gives 2441, shown as "2,441 KB" under an en-US culture.
            m_nSize = (uint)fi.Length;
            m_strSize = (fi.Length / 1024).ToString("N0") + " KB";
            // The location is replaced by the absolute path, even when filename was relative.
            m_strLocation = fi.FullName;
            ReadVideoTags(filename);
            // An empty or unread tag falls back to the file name, so "C:\v\clip.avi" gives "clip".
            if (String.IsNullOrEmpty(m_strTitle)) {
                m_strTitle = Path.GetFileNameWithoutExtension(filename);
            }
        }
        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public Video() { }
        /// <summary>
        /// Any exception, including a null string from MediaInfo, is caught. The fields read so far
        /// are kept, and Close is skipped.
        /// </summary>
        public void ReadVideoTags(string strFileFullPath) {
            try {
                MediaInfo MI = new MediaInfo();
                MI.Open(strFileFullPath);
                m_strTitle = MI.Get(StreamKind.General, 0, "Title");
                m_strDuration = MI.Get(StreamKind.General, 0, "PlayTime/String3");
                // Drops the fraction after the last dot, so "01:23:45.678" becomes "01:23:45". A
                // value with no dot is kept as it is.
                int n = m_strDuration.LastIndexOf(".");
                if (n >= 0) {
                    m_strDuration = m_strDuration.Substring(0, n);
                }
                m_strActor = MI.Get(StreamKind.General, 0, "Performer");
                MI.Close();
            } catch (Exception) {
            }
        }
        /// <summary>
        /// strPath must be non-empty, since its last character is read. A backslash is added only
        /// when missing, so both "E:" and "E:\" give "E:\VIDEO\clip.avi".
        /// </summary>
        public override string GetLocation(string strPath) {
            string strLocation = strPath;
            if ('\\' != strLocation[strLocation.Length - 1]) {
                strLocation += "\\";
            }
            strLocation += "VIDEO\\" + m_strFileName;
            return (strLocation);
        }
    }
}
