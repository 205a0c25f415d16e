using System.Collections.ObjectModel;
using Ixsavik.Shared;
using Xunit;

namespace FilenameChecker.Tests;

public class HistoryComboBoxHelperTests
{
    [Fact]
    public void AddToHistoryPutsTheTextFirstWithoutRepeatsUpToMax()
    {
        var history = new ObservableCollection<string> { "a", "b", "c" };

        HistoryComboBoxHelper.AddToHistory(history, "b", 3);
        // An existing entry moves to the front instead of being added twice.
        Assert.Equal(["b", "a", "c"], history);
        HistoryComboBoxHelper.AddToHistory(history, "d", 3);
        // At the limit of 3, adding "d" drops the last entry, "c".
        Assert.Equal(["d", "b", "a"], history);
        HistoryComboBoxHelper.AddToHistory(history, string.Empty, 3);
        // Empty text leaves the history unchanged.
        Assert.Equal(["d", "b", "a"], history);
    }
}
