/*
 * Dialog showing a directory and an old filename, with an editable new filename; the three
 * properties read and write the text boxes directly, and OK sets DialogResult to true.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Ixsavik.Shared;

namespace FilenameChecker
{
    public partial class RenameWindow : Window
    {
        public RenameWindow()
        {
            InitializeComponent();
            // Focus and selection wait for Loaded, so typing at once replaces the whole proposed
            // name.
            Loaded += (_, _) =>
            {
                FilenameNewTextBox.Focus();
                FilenameNewTextBox.SelectAll();
            };
        }

        public string Directory { get => DirectoryTextBox.Text; set => DirectoryTextBox.Text = value; }
        public string OldFilename { get => FilenameOldTextBox.Text; set => FilenameOldTextBox.Text = value; }
        public string NewFilename { get => FilenameNewTextBox.Text; set => FilenameNewTextBox.Text = value; }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
