namespace FilenameChecker;

public partial class MainWindow
{
    // Keep in sync with the Check length entry ("MaxLengthTextBox") of MainWindow.xaml.
    internal const int DefaultMaxLength = 64;
    /// <summary>
    /// This is the upper bound accepted by ParseMaxLength. The XAML MaxLength of 3 digits allows
    /// entries up to 999, and anything above 255 falls back.
    /// </summary>
    private const int MaximumMaxLength = 255;
}
