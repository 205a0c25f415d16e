using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixsavik.Shared;
using Xunit;

namespace FilenameChecker.Tests;

public sealed class DirectoryScannerTests : IDisposable
{
    /// <summary>
    /// xunit builds a new instance for every test, so each test scans its own empty temp tree, and
    /// Dispose removes it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
        Directory.Delete(_root, recursive: true);
    }

    [Fact]
    public void ScanReportsMatchingFilesOnceThenReadyOnce()
    {
        string sub = Directory.CreateDirectory(Path.Combine(_root, "sub")).FullName;
        File.WriteAllText(Path.Combine(_root, "a.txt"), string.Empty);
        File.WriteAllText(Path.Combine(_root, "b.doc"), string.Empty);
        File.WriteAllText(Path.Combine(sub, "c.txt"), string.Empty);

        // The handler renames a.txt to z.txt, as a rename check would; z.txt must not come back.
        var (directories, files) = Scan(recursive: true, file => File.Move(file, file.Replace("a.txt", "z.txt")));
        // Directories are not sorted, so this also fixes the order: the root is reported before
        // its subdirectory.
        Assert.Equal([_root, sub], directories);
        // b.doc is left out by the *.txt mask. z.txt is left out because it was created during the
        // scan.
        Assert.Equal([Path.Combine(_root, "a.txt"), Path.Combine(sub, "c.txt")], files);

        (directories, files) = Scan(recursive: false, _ => { });
        Assert.Equal([_root], directories);
        // A non-recursive scan skips sub/c.txt, and the rename from the first scan is now visible.
        Assert.Equal([Path.Combine(_root, "z.txt")], files);
    }

    private (List<string> Directories, List<string> Files) Scan(bool recursive, Action<string> onFile)
    {
        var scanner = new DirectoryScanner { Directory = _root, FileMask = "*.txt", Recursive = recursive };
        var directories = new List<string>();
        var files = new List<string>();
        int readyCount = 0;
        bool activeAtReady = true;
        using var ready = new ManualResetEventSlim();
        scanner.DirectoryFound += (_, directory) => directories.Add(directory);
        scanner.FileFound += (_, file) =>
        {
            files.Add(file);
            onFile(file);
        };
        scanner.Ready += _ =>
        {
            readyCount++;
            activeAtReady = scanner.Active;
            ready.Set();
        };

        scanner.Start();
        Assert.True(ready.Wait(TimeSpan.FromSeconds(10)));
        // The wait gives a second Ready event time to arrive, so that the count below is
        // meaningful.
        Thread.Sleep(100);
        Assert.Equal(1, readyCount);
        // Active must already be false inside the Ready handler.
        Assert.False(activeAtReady);
        // The order of file events is not part of the contract, so files are compared sorted.
        files.Sort(StringComparer.Ordinal);
        return (directories, files);
    }
}
