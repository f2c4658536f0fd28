/*
 * Shows a dialog for editing a file name, starting from the old name and keeping the edited text
 * for the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace MediaManager
{
    /// <summary>
    /// Interaction logic for RenameDialog.xaml
    /// </summary>
    public partial class RenameDialog : Window
    {
        private string newFilename;
        public string NewFilename
        {
            get { return newFilename; }
        }

        private string oldFilename;
        public string OldFilename
        {
            set { oldFilename = value; }
            get { return oldFilename; }
        }

        public RenameDialog()
        {
            InitializeComponent();

            // oldFilename is not yet set here, so setting OldFilename after construction does not
            // change the text shown.
            textBox.Text = this.oldFilename;
            textBox.Focus();
        }

        public RenameDialog(string oldFilename)
        {
            InitializeComponent();

            this.oldFilename = oldFilename;
            textBox.Text = this.oldFilename;
            textBox.Focus();
        }

        private void textBox_TextChanged(object sender, RoutedEventArgs e)
        {
            // NewFilename is updated only here, so it holds the text as of the last change.
            this.newFilename = this.textBox.Text;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult closes a dialog opened with ShowDialog, which then returns true.
            this.DialogResult = true;
        }
    }
}
