/*
 * Pairs a field name with a display description, and ToString returns the description, so any list
 * showing a Column shows that text.
 */
using System.Xml.Serialization;

namespace MediaManager {
    public class Column {
        protected string field;
        protected string description;
        public string Field {
            get { return field; }
            set { field = value; }
        }
        public string Description {
            get { return description; }
            set { description = value; }
        }

        public override string ToString() {
            return (Description);
        }
    }
}
