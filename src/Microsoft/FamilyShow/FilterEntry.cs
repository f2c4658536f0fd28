namespace Microsoft.FamilyShow
{
    /// <summary>
    /// Holds the display text and extension for one open-dialog filter item. Both values are set
    /// only by the constructor.
    /// </summary>
    public class FilterEntry
    {
        private string display;
        private string extention;

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string Display
        {
            get { return display; }
        }

        /// <summary>
        /// Gets the extention.
        /// </summary>
        public string Extention
        {
            get { return extention; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterEntry"/> class.
        /// </summary>
        /// <param name="display">The display.</param>
        /// <param name="extension">The extension.</param>
        public FilterEntry(string display, string extension)
        {
            // Arguments are stored unchecked, so null values remain null.
            this.display = display;
            this.extention = extension;
        }
    }
}
