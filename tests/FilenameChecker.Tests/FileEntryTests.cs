using System.Collections.Generic;
using FilenameChecker;
using Xunit;

namespace FilenameChecker.Tests;

public class FileEntryTests
{
    [Fact]
    public void ReasonTextListsEachReasonOnceAndTellsBoundRows()
    {
        var entry = new FileEntry { FileName = "A.TXT", Category = FileCheckCategory.MustBeRenamed };
        var changed = new List<string?>();
        entry.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
        // With no reasons the text is empty, not "()".
        Assert.Equal(string.Empty, entry.ReasonText);

        entry.AddReason("all uppercase");
        entry.AddReason(string.Empty);
        entry.AddReason("extension not lowercase");
        entry.AddReason("all uppercase");

        Assert.Equal("(all uppercase, extension not lowercase)", entry.ReasonText);
        // Empty and repeated reasons change nothing and raise no event, so only the two new
        // reasons notify.
        Assert.Equal([nameof(FileEntry.ReasonText), nameof(FileEntry.ReasonText)], changed);
    }
}
