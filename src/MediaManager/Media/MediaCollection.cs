using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;

namespace MediaManager.Media {
    /// <summary>
    /// The media a list shows, kept between runs as XML through XmlSerializer.
    /// </summary>
    public class MediaCollection<T> : ObservableCollection<T> {
        public void Save(string strPath) {
            XmlSerializer serializer = new XmlSerializer(typeof(MediaCollection<T>));
            using (StreamWriter writer = new StreamWriter(strPath)) {
                serializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// A file that is not there gives an empty collection.
        /// </summary>
        public static MediaCollection<T> Load(string strPath) {
            if (!File.Exists(strPath)) return (new MediaCollection<T>());
            XmlSerializer serializer = new XmlSerializer(typeof(MediaCollection<T>));
            using (StreamReader reader = new StreamReader(strPath)) {
                return (serializer.Deserialize(reader) as MediaCollection<T>);
            }
        }
    }
}
