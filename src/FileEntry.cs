/*
 * Holds one checked file name with its category, a display brush chosen from that category, and a
 * list of distinct reasons; adding a reason raises a change notification for the joined reason
 * text.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace FilenameChecker;

public sealed class FileEntry : INotifyPropertyChanged
{
    private readonly List<string> _reasons = [];

    public required string FileName { get; set; }
    public required FileCheckCategory Category { get; set; }

    public Brush StatusBrush
    {
        get
        {
            return Category switch
            {
                FileCheckCategory.NoNeedToRename => Brushes.Gray,
                FileCheckCategory.IsRenamed => Brushes.Green,
                FileCheckCategory.MustBeRenamed => Brushes.Red,
                _ => Brushes.Black
            };
        }
    }
    public IReadOnlyList<string> Reasons => _reasons;
    /// <summary>
    /// Example: reasons "a" and "b" give "(a, b)"; no reasons give an empty string.
    /// </summary>
    public string ReasonText => _reasons.Count == 0 ? string.Empty : $"({string.Join(", ", _reasons)})";

    public event PropertyChangedEventHandler? PropertyChanged;

    public void AddReason(string reason)
    {
        // Empty or repeated reasons are ignored, so no notification fires for them.
        if (reason.Length == 0 || _reasons.Contains(reason))
        {
            return;
        }

        _reasons.Add(reason);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReasonText)));
    }
}
