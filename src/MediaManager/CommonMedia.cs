/*
 * Holds the data shared by media files: full location, file name, size, timestamp and location
 * type. Each of these except the file name is written as an XML attribute by XmlSerializer.
 * Setting Location also derives the file name, so objects read back from XML get one too.
 * GetLocation is a virtual hook that returns null here and is overridden by Video. The file
 * helpers check for and delete the file at the stored location.
 */
using System;
using System.IO;

using System.Xml.Serialization;
using System.Xml;

namespace MediaManager {
    [Serializable]
    public class CommonMedia {
        protected string m_strLocation;
        protected uint m_nSize;
        protected string m_strFileName;
        protected DateTime m_DateTime;
        protected MediaLoacationType m_MediaLoacationType;
        /// <summary>
        /// The filename is kept unchanged as the location, and only its last path segment becomes
        /// the file name.
        /// </summary>
        public CommonMedia(string filename, MediaLoacationType MediaLocType) {
            m_MediaLoacationType = MediaLocType;
            m_strFileName = Path.GetFileName(filename);
            m_strLocation = filename;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create objects before it sets
        /// their attributes.
        /// </summary>
        public CommonMedia() { }

        [XmlAttribute(AttributeName = "Location")]
        public string Location {
            get { return m_strLocation; }
            // Deserialization goes through this setter, which keeps m_strFileName in step with the
            // location.
            set {
                m_strLocation = value;
                m_strFileName = Path.GetFileName(m_strLocation);
            }
        }
        [XmlAttribute(AttributeName = "Size")]
        public uint Size {
            get { return m_nSize; }
            set { m_nSize = value; }
        }

        [XmlAttribute(AttributeName = "DateTime")]
        public DateTime DateTime {
            get { return m_DateTime; }
            set { m_DateTime = value; }
        }

        [XmlAttribute(AttributeName = "MediaLocationType")]
        public MediaLoacationType MediaLocationType {
            get { return m_MediaLoacationType; }
            set { m_MediaLoacationType = value; }
        }

        public virtual string GetLocation(string strFormat) {
            return (null);
        }

        public override string ToString() {
            return m_strLocation;
        }

        public bool IsFileExists() {
            return (File.Exists(m_strLocation));
        }
        /// <summary>
        /// Returns false when no file is at the location. Otherwise it tries the delete, catches
        /// any exception from it, and returns true.
        /// </summary>
        public bool DeleteFile() {
            if (!IsFileExists()) return (false);
            try {
                File.Delete(m_strLocation);
            } catch (Exception) { }
            return (true);
        }
    }
}
