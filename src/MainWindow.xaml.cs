/*
 * Runs a WPF window that scans a directory, optionally with subdirectories, for files that match a
 * mask, and checks each filename against the ticked rules. It can also rename the file on the
 * spot. The DirectoryScanner raises FileFound for each file, and FileFoundHandler applies the
 * rules in a fixed order on a basename and extension it rewrites step by step. It then either
 * moves the file once or records why it must be renamed, through AddItem. Every row goes into the
 * sorted _files collection, and three counters track how many rows fall in each category; AddItem,
 * RenameSelectedFile, DeleteMenuItem_Click and DecrementCounter keep those counters in step with
 * the rows. Settings load in the constructor, reach the controls on Loaded, and are written back
 * on closing and after browsing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Ixsavik.Shared;
using Microsoft.Win32;

namespace FilenameChecker;

/// <summary>
/// The main window of Filename Checker.
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// Passed to the update check and the About window as the version text of this build.
    /// </summary>
    public const string CurrentVersion = "2026-10-20";

    // The three category codes.
    private const int CategoryNoNeedToRename = 0;
    /// <summary>
    /// These values are cast straight to FileCheckCategory in AddItem, so they must match that
    /// enum's members.
    /// </summary>
    private const int CategoryIsRenamed = 1;
    private const int CategoryMustBeRenamed = 2;

    /// <summary>
    /// Each history combo box keeps at most this many entries; the limit is passed to every
    /// HistoryComboBoxHelper call.
    /// </summary>
    private const int MaxHistory = 10;
    /// <summary>
    /// The mask and custom replace limits are applied to the combo boxes' text entry on Loaded.
    /// </summary>
    private const int MaxFileMaskLength = 20;
    private const int MaxCustomReplaceLength = 128;

    /// <summary>
    /// One counter per category, shown by UpdateCountLabels; each must equal the number of rows of
    /// its category in _files.
    /// </summary>
    private int _countNoNeedToRename;
    private int _countIsRenamed;
    private int _countMustBeRenamed;

    /// <summary>
    /// Its events drive a scan. Start and Stop are issued from StartButton_Click, and Ready ends
    /// the scan.
    /// </summary>
    private readonly DirectoryScanner _dirReader = new();
    /// <summary>
    /// The history collections are the combo box item sources and are copied into the settings by
    /// SaveSettings.
    /// </summary>
    private readonly ObservableCollection<string> _directoryHistory = new();
    private readonly ObservableCollection<string> _fileMaskHistory = new();
    private readonly ObservableCollection<string> _customReplaceOldHistory = new();
    private readonly ObservableCollection<string> _customReplaceNewHistory = new();
    /// <summary>
    /// The list box rows, kept sorted by path with case ignored, with at most one row per file.
    /// </summary>
    private readonly ObservableCollection<FileEntry> _files = new();
    /// <summary>
    /// Caches the basenames of each directory for the sequence number rename; keys ignore case, and
    /// StartButton_Click clears it when a scan starts.
    /// </summary>
    private readonly Dictionary<string, List<string>> _namesPerDirectory = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Replaced by the loaded settings in the constructor; the controls are filled from it later,
    /// on Loaded.
    /// </summary>
    private FilenameCheckerSettings _settings = new();

    public MainWindow()
    {
        // The controls must exist before the histories are attached and the list box gets its item
        // source.
        InitializeComponent();
        HistoryComboBoxHelper.Attach(DirectoryComboBox, _directoryHistory, MaxHistory);
        HistoryComboBoxHelper.Attach(FileMaskComboBox, _fileMaskHistory, MaxHistory);
        HistoryComboBoxHelper.Attach(CustomReplaceOldValueComboBox, _customReplaceOldHistory, MaxHistory);
        HistoryComboBoxHelper.Attach(CustomReplaceNewValueComboBox, _customReplaceNewHistory, MaxHistory);
        FilesListBox.ItemsSource = _files;

        // The handlers are subscribed before any scan can start, because only StartButton_Click
        // starts one.
        _dirReader.FileFound += FileFoundHandler;
        _dirReader.DirectoryFound += DirectoryFoundHandler;
        _dirReader.Ready += ReadyHandler;

        // Only the window position is applied here. The control values wait for Loaded, through
        // ApplySettingsToUi.
        _settings = FilenameCheckerSettings.Load();
        _settings.MainWindow?.ApplyTo(this);
        SourceInitialized += MainWindow_SourceInitialized;
        Loaded += MainWindow_Loaded;
        Closing += MainWindow_Closing;
        // Sets the Rename boxes' enabled state and the Start caption from the check boxes as they
        // stand after InitializeComponent.
        UpdateGui();
    }

    private void MainWindow_SourceInitialized(object? sender, EventArgs e)
    {
        // The maximize box is disabled in this window.
        var handle = new WindowInteropHelper(this).Handle;
        // The window handle exists only from SourceInitialized onward; the style is read first so
        // that only the maximize box bit is cleared.
        int style = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_STYLE);
        NativeMethods.SetWindowLong(handle, NativeMethods.GWL_STYLE, style & ~NativeMethods.WS_MAXIMIZEBOX);
    }

    private void MainWindow_Loaded(object? sender, RoutedEventArgs e)
    {
        // Runs once the window has loaded, so the settings reach controls that are fully built.
        ApplySettingsToUi();
        HistoryComboBoxHelper.SetMaxLength(FileMaskComboBox, MaxFileMaskLength);
        HistoryComboBoxHelper.SetMaxLength(CustomReplaceOldValueComboBox, MaxCustomReplaceLength);
        HistoryComboBoxHelper.SetMaxLength(CustomReplaceNewValueComboBox, MaxCustomReplaceLength);
        // The task is discarded on purpose so that loading isn't held up; SaveLastUpdateCheck is
        // passed in so the check can store its date.
        _ = UpdateCheck.CheckAtStartupAsync(this, "Filename Checker", CurrentVersion, _settings.LastUpdateCheck, SaveLastUpdateCheck);
    }

    private void SaveLastUpdateCheck(DateTime date)
    {
        // Saves the whole settings object right away, not just the date.
        _settings.LastUpdateCheck = date;
        _settings.Save();
    }

    private void ApplySettingsToUi()
    {
        // Each history is filled before its combo box text is set.
        ReplaceHistory(_directoryHistory, _settings.DirectoryHistory);
        DirectoryComboBox.Text = _settings.Directory;
        ReplaceHistory(_fileMaskHistory, _settings.FileMaskHistory);
        // An empty or missing stored mask shows as "*.*", the same default StartButton_Click uses.
        FileMaskComboBox.Text = string.IsNullOrEmpty(_settings.FileMask) ? "*.*" : _settings.FileMask;
        ReplaceHistory(_customReplaceOldHistory, _settings.CustomReplaceOldValueHistory);
        CustomReplaceOldValueComboBox.Text = _settings.CustomReplaceOldValue;
        ReplaceHistory(_customReplaceNewHistory, _settings.CustomReplaceNewValueHistory);
        CustomReplaceNewValueComboBox.Text = _settings.CustomReplaceNewValue;

        CheckLengthCheckBox.IsChecked = _settings.CheckLength;
        // Passing the stored value through ParseMaxLength keeps it in range. A stored 0 or 300
        // shows as 64.
        MaxLengthTextBox.Text = ParseMaxLength(_settings.MaxLength.ToString(), DefaultMaxLength).ToString();
        CheckUppercaseCheckBox.IsChecked = _settings.CheckUppercase;
        CheckLowercaseCheckBox.IsChecked = _settings.CheckLowercase;
        CheckExtensionCheckBox.IsChecked = _settings.CheckExtension;
        CheckDoubleSpaceCheckBox.IsChecked = _settings.CheckDoubleSpace;
        CheckSequenceNumberCheckBox.IsChecked = _settings.CheckSequenceNumber;
        CustomReplaceCasesensitiveCheckBox.IsChecked = _settings.CustomReplaceCaseSensitive;
        UseCustomReplaceCheckBox.IsChecked = _settings.UseCustomReplace;
        OptionRecursiveCheckBox.IsChecked = _settings.OptionRecursive;
        OptionShowAllCheckBox.IsChecked = _settings.OptionShowAll;
        UpdateGui();
    }

    // The maximum filename length, validated when needed (the Check length entry may be wrong).
    private int MaxLength => ParseMaxLength(MaxLengthTextBox.Text, _settings.MaxLength);

    // Parses the Check length entry; falls back to the previous valid value, then to 64.
    internal static int ParseMaxLength(string text, int fallback)
    {
        // Accepts only whole numbers from 1 to 255 after trimming. With text "300" and fallback 40
        // the result is 40; with "abc" and fallback 0 it is 64.
        if (!int.TryParse(text.Trim(), out int value) || value < 1 || value > MaximumMaxLength)
        {
            // The fallback is checked with the same range, so a bad stored value can't leak
            // through.
            return fallback is >= 1 and <= MaximumMaxLength ? fallback : DefaultMaxLength;
        }
        // The parsed value is returned as is, so " 12 " gives 12.
        return value;
    }

    private void MaxLengthTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        // Commits the validated value and writes it back, so an entry such as "999" returns to the
        // last valid length when the box loses focus.
        _settings.MaxLength = MaxLength;
        MaxLengthTextBox.Text = _settings.MaxLength.ToString();
    }

    private static void ReplaceHistory(ObservableCollection<string> target, List<string> source)
    {
        // The target is emptied before copying, so a reload doesn't duplicate entries.
        target.Clear();
        foreach (string item in source)
        {
            target.Add(item);
        }
    }

    private void MainWindow_Closing(object? sender, CancelEventArgs e)
    {
        // WindowPosition.Of may return null; the previously saved position is then kept.
        _settings.MainWindow = WindowPosition.Of(this) ?? _settings.MainWindow;
        SaveSettings();
    }

    private void SaveSettings()
    {
        _settings.Directory = DirectoryComboBox.Text;
        // Copies are stored, so later edits to a history don't change the settings object until
        // the next save.
        _settings.DirectoryHistory = new List<string>(_directoryHistory);
        _settings.FileMask = FileMaskComboBox.Text;
        _settings.FileMaskHistory = new List<string>(_fileMaskHistory);

        _settings.CustomReplaceOldValue = CustomReplaceOldValueComboBox.Text;
        _settings.CustomReplaceOldValueHistory = new List<string>(_customReplaceOldHistory);
        _settings.CustomReplaceNewValue = CustomReplaceNewValueComboBox.Text;
        _settings.CustomReplaceNewValueHistory = new List<string>(_customReplaceNewHistory);

        _settings.CheckLength = CheckLengthCheckBox.IsChecked == true;
        // Saves the validated length, not the raw text, so an invalid entry never gets stored.
        _settings.MaxLength = MaxLength;
        _settings.CheckUppercase = CheckUppercaseCheckBox.IsChecked == true;
        _settings.CheckLowercase = CheckLowercaseCheckBox.IsChecked == true;
        _settings.CheckExtension = CheckExtensionCheckBox.IsChecked == true;
        _settings.CheckDoubleSpace = CheckDoubleSpaceCheckBox.IsChecked == true;
        _settings.CheckSequenceNumber = CheckSequenceNumberCheckBox.IsChecked == true;
        _settings.CustomReplaceCaseSensitive = CustomReplaceCasesensitiveCheckBox.IsChecked == true;
        _settings.UseCustomReplace = UseCustomReplaceCheckBox.IsChecked == true;
        _settings.OptionRecursive = OptionRecursiveCheckBox.IsChecked == true;
        _settings.OptionShowAll = OptionShowAllCheckBox.IsChecked == true;

        _settings.Save();
    }

    private void StartButton_Click(object sender, RoutedEventArgs e)
    {
        // While a scan runs, the button acts as Stop. UpdateGui puts back its "_Search" or
        // "_Search and Rename" caption in place of "_Stop".
        if (_dirReader.Active)
        {
            UpdateGui();
            _dirReader.Stop();
            return;
        }

        // Check the selected directory.
        if (!Directory.Exists(DirectoryComboBox.Text))
        {
            // A nonexistent or empty path ends the click with no change to the list or the
            // counters.
            MessageBox.Show("Invalid directory.", "Filename Checker", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        // Ask confirmation when potential changes are made.
        bool changeName = UseCustomReplaceCheckBox.IsChecked == true
            || (RenameUppercaseCheckBox.IsEnabled && RenameUppercaseCheckBox.IsChecked == true)
            || (RenameExtensionCheckBox.IsEnabled && RenameExtensionCheckBox.IsChecked == true)
            || (RenameLowercaseCheckBox.IsEnabled && RenameLowercaseCheckBox.IsChecked == true)
            || (RenameDoubleSpaceCheckBox.IsEnabled && RenameDoubleSpaceCheckBox.IsChecked == true)
            || (RenameSequenceNumberCheckBox.IsEnabled && RenameSequenceNumberCheckBox.IsChecked == true);
        // A Rename box counts only while its Check box is ticked, since UpdateGui ties each Rename
        // box's IsEnabled to that box; only a Yes answer goes on.
        if (changeName && MessageBox.Show("This action can automatically change filenames.\nDo you want to continue?", "Filename Checker", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
        {
            return;
        }

        // The counters reset only once a scan will really start, after the checks and the
        // confirmation above.
        _countNoNeedToRename = 0;
        _countIsRenamed = 0;
        _countMustBeRenamed = 0;
        UpdateCountLabels();

        if (string.IsNullOrEmpty(FileMaskComboBox.Text))
        {
            // An empty mask becomes "*.*" before it enters the history and goes to the scanner.
            FileMaskComboBox.Text = "*.*";
        }

        // The directory and mask go into their histories only when a scan is started.
        HistoryComboBoxHelper.UpdateHistory(DirectoryComboBox, _directoryHistory, MaxHistory);
        HistoryComboBoxHelper.UpdateHistory(FileMaskComboBox, _fileMaskHistory, MaxHistory);

        _dirReader.Directory = DirectoryComboBox.Text;
        _dirReader.Recursive = OptionRecursiveCheckBox.IsChecked == true;
        _dirReader.FileMask = FileMaskComboBox.Text;

        // The list and the per-directory name cache both start empty for each scan.
        _files.Clear();
        _namesPerDirectory.Clear();
        FilesListBox.Items.Refresh();
        // The caption stays "_Stop" until UpdateGui runs, in ReadyHandler or on the next click.
        StartButton.Content = "_Stop";
        _dirReader.Start();
    }

    private void FileFoundHandler(object? sender, string fileName)
    {
        // Recreate the filename per type of modification.
        bool changed = false;
        // Collects one reason for each rename step applied, joined later into the renamed row's
        // text.
        var reason = new List<string>();
        // The trailing separator lets directory + basename + extension rebuild a full path. For
        // "C:\a\READ  ME.TXT" the parts are "C:\a\", "READ  ME" and ".TXT".
        string directory = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar;
        string basename = Path.GetFileNameWithoutExtension(fileName);
        string extension = Path.GetExtension(fileName);

        // The maximum filename length does not depend on the case of the filename.
        if (CheckLengthCheckBox.IsChecked == true && (basename + extension).Length > MaxLength)
        {
            // The length check only reports; it measures the name as found, before any of the
            // steps below change it.
            AddItem(fileName, CategoryMustBeRenamed, $"longer than {MaxLength}");
        }

        // The letter test keeps a name without letters, such as "2024" or the empty basename of
        // ".gitignore", from counting as all uppercase. Such a name equals its own upper and lower
        // form.
        if (CheckUppercaseCheckBox.IsChecked == true && basename == basename.ToUpperInvariant() && basename.Any(char.IsLetter))
        {
            // A name that sentence case leaves as it is, such as "A", can't be mended by the
            // rename, so it is reported as if Rename were not ticked.
            if (RenameUppercaseCheckBox.IsChecked == true && ToSentenceCase(basename) != basename)
            {
                // "README" becomes "Readme". Later checks see this new basename.
                basename = ToSentenceCase(basename);
                changed = true;
                reason.Add("made sentence case");
            }
            else
            {
                // Each report calls AddItem with the original path, so several failed checks add
                // reasons to one row, and only the first one counts.
                AddItem(fileName, CategoryMustBeRenamed, "all uppercase");
            }
        }

        // This runs after the uppercase step. A name already turned into sentence case, such as
        // "README" to "Readme", no longer matches here, so it is not reported twice.
        if (CheckLowercaseCheckBox.IsChecked == true && basename == basename.ToLowerInvariant() && basename.Any(char.IsLetter))
        {
            // As above: a name that sentence case leaves as it is, such as "1abc", is reported.
            if (RenameLowercaseCheckBox.IsChecked == true && ToSentenceCase(basename) != basename)
            {
                basename = ToSentenceCase(basename);
                changed = true;
                reason.Add("made sentence case");
            }
            else
            {
                AddItem(fileName, CategoryMustBeRenamed, "all lowercase");
            }
        }

        // The comparison is ordinal, so ".TXT" or ".Txt" is reported and an extension that is
        // already lowercase is left alone.
        if (CheckExtensionCheckBox.IsChecked == true && extension != extension.ToLowerInvariant())
        {
            if (RenameExtensionCheckBox.IsChecked == true)
            {
                // ".TXT" becomes ".txt".
                extension = extension.ToLowerInvariant();
                changed = true;
                reason.Add("extension made lowercase");
            }
            else
            {
                AddItem(fileName, CategoryMustBeRenamed, "extension not lowercase");
            }
        }

        // Only a doubled space or a doubled underscore triggers this; a mixed pair such as " _"
        // does not.
        if (CheckDoubleSpaceCheckBox.IsChecked == true && (basename.Contains("  ") || basename.Contains("__") || extension.Contains("  ") || extension.Contains("__")))
        {
            if (RenameDoubleSpaceCheckBox.IsChecked == true)
            {
                // Any run of spaces, or of underscores, becomes one. "a   b" gives "a b".
                basename = Regex.Replace(basename, "([ _])\\1+", "$1");
                // The same collapse runs on the extension, so ".t__xt" gives ".t_xt".
                extension = Regex.Replace(extension, "([ _])\\1+", "$1");
                changed = true;
                reason.Add("double character removed");
            }
            else
            {
                AddItem(fileName, CategoryMustBeRenamed, "double space or underscore");
            }
        }

        if (CheckSequenceNumberCheckBox.IsChecked == true && SequenceNumber.HasBracketedNumber(basename))
        {
            if (RenameSequenceNumberCheckBox.IsChecked == true)
            {
                // Receives the cached basenames of the file's directory, which NamesInDirectory
                // reads once per directory during a scan.
                basename = SequenceNumber.RemoveBrackets(basename, NamesInDirectory(directory));
                changed = true;
                reason.Add("brackets removed");
            }
            else
            {
                AddItem(fileName, CategoryMustBeRenamed, "number in brackets");
            }
        }

        if (UseCustomReplaceCheckBox.IsChecked == true)
        {
            // The old value is read from the combo box for every file, so a change made during a
            // scan applies to the files that follow.
            string oldValue = CustomReplaceOldValueComboBox.Text;
            var comparison = CustomReplaceCasesensitiveCheckBox.IsChecked == true
                ? StringComparison.Ordinal
                : StringComparison.OrdinalIgnoreCase;
            // An empty search value is skipped. Without the case-sensitive box, "ABC" matches
            // "abc".
            if (oldValue.Length > 0 && basename.Contains(oldValue, comparison))
            {
                // Every occurrence is replaced with the same comparison, so "a-A" with old value
                // "a" and new value "b" gives "b-b" when case is ignored.
                basename = basename.Replace(oldValue, CustomReplaceNewValueComboBox.Text, comparison);
                changed = true;
                reason.Add("custom replace");
            }
        }

        // All the rename steps are combined, so the file moves at most once.
        if (changed)
        {
            // Builds the new full path from the rewritten parts, for example "C:\a\Read me.txt".
            string newName = directory + basename + extension;
            try
            {
                // File.Move throws if the destination already exists or the move fails; the catch
                // below then reports the old path.
                File.Move(fileName, newName);
                // A check without Rename may already have listed the file under its old path. That
                // row now names the new path, so open and delete reach the file.
                FileEntry? listed = _files.FirstOrDefault(item => string.Equals(item.FileName, fileName, StringComparison.CurrentCultureIgnoreCase));
                if (listed is not null)
                {
                    listed.FileName = newName;
                }
                // If an earlier check already listed the file, AddItem finds that row under the
                // new path and only appends these reasons, so that row keeps its first category
                // and the counters stay as they are.
                AddItem(newName, CategoryIsRenamed, string.Join(", ", reason));
            }
            catch (Exception)
            {
                // The failure is recorded against the unchanged path, which still names the file.
                AddItem(fileName, CategoryMustBeRenamed, "could not be renamed");
            }
        }
        else if (OptionShowAllCheckBox.IsChecked == true)
        {
            // Files that need no change get a row only when Show all is ticked.
            AddItem(fileName, CategoryNoNeedToRename, string.Empty);
        }
    }

    // The filenames (without extension) in a directory, for the sequence rename check.
    private List<string> NamesInDirectory(string directory)
    {
        // The key is the directory path with its trailing separator, matched with case ignored.
        if (!_namesPerDirectory.TryGetValue(directory, out List<string>? names))
        {
            // Lists every file in that directory, not only those matching the mask; OfType drops
            // any null names.
            names = Directory.EnumerateFiles(directory).Select(Path.GetFileNameWithoutExtension).OfType<string>().ToList();
            // Stored for reuse until the next scan clears the cache.
            _namesPerDirectory[directory] = names;
        }
        return names;
    }

    private static string ToSentenceCase(string value)
    {
        // "hELLO" gives "Hello" and "1ABC" gives "1abc"; an empty string comes back unchanged.
        return value.Length == 0 ? value : char.ToUpperInvariant(value[0]) + value[1..].ToLowerInvariant();
    }

    /// <summary>
    /// categoryCode must be one of the Category constants, since it is cast straight to
    /// FileCheckCategory. Only a call that adds a row bumps that category's counter; a call that
    /// adds another reason to an existing row leaves the counters as they are.
    /// </summary>
    private void AddItem(string fileName, int categoryCode, string reason)
    {
        var category = (FileCheckCategory)categoryCode;
        // One row per file: the reason(s) of an existing row are updated.
        FileEntry? existing = _files.FirstOrDefault(item => string.Equals(item.FileName, fileName, StringComparison.CurrentCultureIgnoreCase));
        if (existing is null)
        {
            existing = new FileEntry { FileName = fileName, Category = category };
            int index = 0;
            // A linear search finds the first row that sorts after the new name. With "a.txt" and
            // "c.txt" listed, "b.txt" goes in at index 1.
            while (index < _files.Count && string.Compare(_files[index].FileName, fileName, StringComparison.CurrentCultureIgnoreCase) < 0)
            {
                index++;
            }
            _files.Insert(index, existing);

            switch (category)
            {
                case FileCheckCategory.NoNeedToRename:
                    _countNoNeedToRename += 1;
                    break;
                case FileCheckCategory.IsRenamed:
                    _countIsRenamed += 1;
                    break;
                case FileCheckCategory.MustBeRenamed:
                    _countMustBeRenamed += 1;
                    break;
            }
            // Labels are refreshed only when a row is added.
            UpdateCountLabels();
        }
        // Runs for a new row and for an existing one alike, so each call adds its reason once.
        existing.AddReason(reason);
    }

    private void DirectoryFoundHandler(object? sender, string directory)
    {
        // Shows the directory now being scanned; ReadyHandler clears it.
        StatusText.Text = directory;
    }

    private void ReadyHandler(object? sender)
    {
        // Puts the Start caption back after a scan ends.
        UpdateGui();
        StatusText.Text = string.Empty;
        // Redraws the rows, so changes to existing entries such as a new path or new reasons
        // become visible.
        FilesListBox.Items.Refresh();
    }

    private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void WebsiteMenuItem_Click(object sender, RoutedEventArgs e)
    {
        HyperlinkUtilities.OpenLink(AppWebsite.SoftwarePageUrl("Filename Checker"));
    }

    private async void CheckForUpdatesMenuItem_Click(object sender, RoutedEventArgs e)
    {
        await UpdateCheck.CheckNowAsync(this, "Filename Checker", CurrentVersion, SaveLastUpdateCheck);
    }

    private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
    {
        var about = new AboutWindow("Filename Checker", CurrentVersion, 2003) { Owner = this };
        about.ShowDialog();
    }

    private void BrowseDirectoryButton_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new OpenFolderDialog { Title = "Select directory" };
        // The dialog starts in the typed directory only when that directory exists.
        if (Directory.Exists(DirectoryComboBox.Text))
        {
            dialog.InitialDirectory = DirectoryComboBox.Text;
        }
        if (dialog.ShowDialog(this) == true)
        {
            // A chosen folder goes into the history at once, not only when a scan starts.
            HistoryComboBoxHelper.AddToHistory(_directoryHistory, dialog.FolderName, MaxHistory);
            DirectoryComboBox.Text = dialog.FolderName;
        }
        // Saves the settings whether or not a folder was chosen.
        SaveSettings();
    }

    private void ClearDirectoryHistory_Click(object sender, RoutedEventArgs e)
    {
        // Empties the history through the shared helper, which also receives the combo box.
        HistoryComboBoxHelper.Clear(DirectoryComboBox, _directoryHistory);
    }

    private void ClearFileMaskHistory_Click(object sender, RoutedEventArgs e)
    {
        HistoryComboBoxHelper.Clear(FileMaskComboBox, _fileMaskHistory);
    }

    private void ClearCustomReplaceOldHistory_Click(object sender, RoutedEventArgs e)
    {
        HistoryComboBoxHelper.Clear(CustomReplaceOldValueComboBox, _customReplaceOldHistory);
    }

    private void ClearCustomReplaceNewHistory_Click(object sender, RoutedEventArgs e)
    {
        HistoryComboBoxHelper.Clear(CustomReplaceNewValueComboBox, _customReplaceNewHistory);
    }

    private void UpdateGuiHandler(object sender, RoutedEventArgs e)
    {
        UpdateGui();
    }

    private void UpdateGui()
    {
        // Calls made before the window has finished initializing return without touching the
        // controls.
        if (!IsInitialized)
        {
            return;
        }

        RenameUppercaseCheckBox.IsEnabled = CheckUppercaseCheckBox.IsChecked == true;
        RenameLowercaseCheckBox.IsEnabled = CheckLowercaseCheckBox.IsChecked == true;
        RenameExtensionCheckBox.IsEnabled = CheckExtensionCheckBox.IsChecked == true;
        RenameDoubleSpaceCheckBox.IsEnabled = CheckDoubleSpaceCheckBox.IsChecked == true;
        RenameSequenceNumberCheckBox.IsEnabled = CheckSequenceNumberCheckBox.IsChecked == true;
        // The custom replace options can be edited only while custom replace is ticked.
        CustomReplaceCasesensitiveCheckBox.IsEnabled = UseCustomReplaceCheckBox.IsChecked == true;
        CustomReplaceOldValueComboBox.IsEnabled = UseCustomReplaceCheckBox.IsChecked == true;
        CustomReplaceNewValueComboBox.IsEnabled = UseCustomReplaceCheckBox.IsChecked == true;

        bool changeName = UseCustomReplaceCheckBox.IsChecked == true
            || (RenameUppercaseCheckBox.IsEnabled && RenameUppercaseCheckBox.IsChecked == true)
            || (RenameExtensionCheckBox.IsEnabled && RenameExtensionCheckBox.IsChecked == true)
            || (RenameLowercaseCheckBox.IsEnabled && RenameLowercaseCheckBox.IsChecked == true)
            || (RenameDoubleSpaceCheckBox.IsEnabled && RenameDoubleSpaceCheckBox.IsChecked == true)
            || (RenameSequenceNumberCheckBox.IsEnabled && RenameSequenceNumberCheckBox.IsChecked == true);
        // The caption says in advance whether a scan may rename files, using the same test as the
        // confirmation in StartButton_Click.
        StartButton.Content = changeName ? "_Search and Rename" : "_Search";
    }

    private void UpdateCountLabels()
    {
        CountNoNeedToRenameText.Text = _countNoNeedToRename.ToString();
        CountIsRenamedText.Text = _countIsRenamed.ToString();
        CountMustBeRenamedText.Text = _countMustBeRenamed.ToString();
    }

    /// <summary>
    /// Null when nothing is selected; every menu action returns early in that case.
    /// </summary>
    private FileEntry? SelectedFile => FilesListBox.SelectedItem as FileEntry;

    private void FilesListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        RenameSelectedFile();
    }

    private void RenameMenuItem_Click(object sender, RoutedEventArgs e)
    {
        RenameSelectedFile();
    }

    private void RenameSelectedFile()
    {
        FileEntry? entry = SelectedFile;
        if (entry is null)
        {
            return;
        }

        // The directory keeps its trailing separator, so Directory + name forms a full path again.
        var window = new RenameWindow
        {
            Owner = this,
            Directory = Path.GetDirectoryName(entry.FileName) + Path.DirectorySeparatorChar,
            OldFilename = Path.GetFileName(entry.FileName),
        };
        // The dialog opens with the current name filled in for editing.
        window.NewFilename = window.OldFilename;
        if (window.ShowDialog() != true)
        {
            return;
        }

        // An extension change, such as ".TXT" to ".txt", asks for confirmation because the
        // comparison is ordinal; No cancels the rename.
        if (Path.GetExtension(window.OldFilename) != Path.GetExtension(window.NewFilename))
        {
            if (MessageBox.Show("This action will rename the file extension. Are you sure?", "Filename Checker", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
        }
        // An unchanged name needs no move and leaves the counters alone.
        if (window.OldFilename == window.NewFilename)
        {
            return;
        }

        try
        {
            string newFileName = window.Directory + window.NewFilename;
            // Moves the file, using the directory and names the dialog returns.
            File.Move(window.Directory + window.OldFilename, newFileName);

            // The row leaves its old category and counts as renamed, so the totals still match the
            // rows.
            DecrementCounter(entry.Category);
            _countIsRenamed += 1;
            UpdateCountLabels();
            int index = _files.IndexOf(entry);
            var renamed = new FileEntry { FileName = newFileName, Category = FileCheckCategory.IsRenamed };
            renamed.AddReason("renamed by hand");
            // The new row takes the old row's place by index, so it stays where it was even if the
            // new name would sort elsewhere.
            _files[index] = renamed;
            FilesListBox.Items.Refresh();
        }
        catch (Exception)
        {
            MessageBox.Show("File could not be renamed.", "Filename Checker", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    private void DecrementCounter(FileCheckCategory category)
    {
        // Reverses AddItem's count for one category, so it is called only for a row that is
        // leaving that category.
        switch (category)
        {
            case FileCheckCategory.NoNeedToRename:
                _countNoNeedToRename -= 1;
                break;
            case FileCheckCategory.IsRenamed:
                _countIsRenamed -= 1;
                break;
            case FileCheckCategory.MustBeRenamed:
                _countMustBeRenamed -= 1;
                break;
        }
    }

    private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
    {
        FileEntry? entry = SelectedFile;
        if (entry is null)
        {
            return;
        }
        // Only a Yes answer deletes the file.
        if (MessageBox.Show("Are you sure you want delete this file?", "Filename Checker", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
        {
            return;
        }

        try
        {
            // File.Delete does not throw for a missing file, so this throw sends that case to the
            // error message.
            if (!File.Exists(entry.FileName))
            {
                throw new FileNotFoundException(null, entry.FileName);
            }
            File.Delete(entry.FileName);

            // The counter, the row and the redraw change only after the delete succeeds.
            DecrementCounter(entry.Category);
            UpdateCountLabels();
            _files.Remove(entry);
            FilesListBox.Items.Refresh();
        }
        catch (Exception)
        {
            MessageBox.Show("Cannot delete " + entry.FileName, "Filename Checker", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void OpenFileMenuItem_Click(object sender, RoutedEventArgs e)
    {
        FileEntry? entry = SelectedFile;
        if (entry is not null)
        {
            // The shell opens the file with the program associated with its type.
            ShellExecute(new ProcessStartInfo(entry.FileName) { UseShellExecute = true });
        }
    }

    private void OpenDirectoryMenuItem_Click(object sender, RoutedEventArgs e)
    {
        FileEntry? entry = SelectedFile;
        // Passing null to GetDirectoryName is avoided when nothing is selected.
        string? directory = entry is null ? null : Path.GetDirectoryName(entry.FileName);
        if (directory is not null)
        {
            // The "explore" verb opens the folder in a file manager window.
            ShellExecute(new ProcessStartInfo(directory) { UseShellExecute = true, Verb = "explore" });
        }
    }

    private static void ShellExecute(ProcessStartInfo startInfo)
    {
        try
        {
            // Any failure to start a process is swallowed, so a missing file or association shows
            // no message.
            Process.Start(startInfo);
        }
        catch (Exception)
        {
            // Ignored.
        }
    }
}
