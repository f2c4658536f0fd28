/*
 * Describes a picture file as a serializable CommonMedia item with its name and folder written as
 * XML attributes, and builds its storage path under a PICTURE folder.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace MediaManager
{
    [Serializable()]
    public class Photo : CommonMedia
    {
        public Photo(string filename, MediaLoacationType MediaLocType)
            :
            base(filename, MediaLocType)
        {
            // For a missing file these fields keep their defaults, so FileName and Path stay null.
            if (File.Exists(filename))
            {
                FileInfo fi = new FileInfo(filename);
                this.m_nSize = (uint)fi.Length;
                // Size text counts whole kilobytes, e.g. 1,536,000 bytes gives 1,500 KB, with
                // separators from the current culture.
                this.size = (fi.Length / 1024).ToString("N0") + " KB";
                this.m_DateTime = fi.LastWriteTime;
                this.name = fi.Name;
                this.path = fi.DirectoryName;
                this.m_strLocation = fi.FullName;
            }
            return;
        }

        public Photo()
        {
            //This is required for serilization
        }

        private string name;
        [XmlAttribute("Name")]
        public string FileName
        {
            get { return name; }
            set { name = value; }
        }

        private string size;

        private string path;
        [XmlAttribute("Path")]
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public override string GetLocation(string strPath)
        {
            string strLocation;

            strLocation = strPath;
            // A backslash is appended only when strPath lacks one, so C:\Media and C:\Media\ both
            // give C:\Media\PICTURE\ followed by m_strFileName.
            if ('\\' != strLocation[strLocation.Length - 1])
                strLocation += "\\";
            strLocation += "PICTURE\\" + this.m_strFileName;

            return strLocation;
        }
    }
}
