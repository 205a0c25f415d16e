using System.Linq;
using FilenameChecker;
using Xunit;

namespace FilenameChecker.Tests;

public class SequenceNumberTests
{
    [Fact]
    public void RemoveBracketsPadsToTheWiderOfCountAndHighestNumber()
    {
        // Twelve names, "Toto" among them: width 2 from the count, with leading zeros dropped.
        string[] twelve = ["Toto", "toto (007)", "TOTO 3", "Other (1)", .. Enumerable.Range(1, 9).Select(i => $"Toto ({i})")];
        Assert.Equal("Toto 07", SequenceNumber.RemoveBrackets("Toto (007)", twelve));
        // Two names, but a highest number of 123: width 3.
        Assert.Equal("Toto 005", SequenceNumber.RemoveBrackets("Toto (5)", ["Toto (5)", "Toto (123)"]));
        // A name that is only a number gets no leading space.
        Assert.Equal("3", SequenceNumber.RemoveBrackets("(3)", ["(3)"]));
        Assert.False(SequenceNumber.HasBracketedNumber("Toto 1"));
    }
}
