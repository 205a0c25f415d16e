using System;
using System.IO;
using FilenameChecker;
using Xunit;

namespace FilenameChecker.Tests;

/// <summary>
/// The roaming folder is pointed at a temporary one through XDG_CONFIG_HOME; the tests share it,
/// so they stay in this one class, which xunit runs one test at a time.
/// </summary>
public sealed class FilenameCheckerSettingsTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore it; a null value unsets the variable again.
    /// </summary>
    private readonly string? _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    private readonly string _roaming = Directory.CreateTempSubdirectory().FullName;

    public FilenameCheckerSettingsTests()
    {
        // Runs before each test, so every Load and Save resolves the roaming folder to the temp
        // directory.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _roaming);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
        Directory.Delete(_roaming, recursive: true);
    }

    [Fact]
    public void LoadMigratesTheOldXmlFile()
    {
        string oldFile = Path.Combine(_roaming, "FilenameChecker", "FilenameChecker.xml");
        Directory.CreateDirectory(Path.GetDirectoryName(oldFile)!);
        File.WriteAllText(oldFile, """
            <FilenameCheckerSettings>
              <CheckUppercase>true</CheckUppercase>
              <Directory>C:\Photos</Directory>
              <DirectoryHistory><string>C:\Photos</string><string>D:\</string></DirectoryHistory>
              <MaxLength>80</MaxLength>
              <MainWindow><Left>10</Left><Top>20</Top><Width>700</Width><Height>600</Height><Maximized>false</Maximized></MainWindow>
            </FilenameCheckerSettings>
            """);

        FilenameCheckerSettings settings = FilenameCheckerSettings.Load();

        Assert.True(settings.CheckUppercase);
        Assert.Equal(@"C:\Photos", settings.Directory);
        Assert.Equal([@"C:\Photos", @"D:\"], settings.DirectoryHistory);
        Assert.Equal(80, settings.MaxLength);
        Assert.Equal(700, settings.MainWindow!.Width);
        // Values missing from the old XML keep their defaults.
        Assert.Equal("*.*", settings.FileMask);
        Assert.True(settings.CheckExtension);
        // Migration writes the new settings file and deletes the old one.
        Assert.True(File.Exists(FilenameCheckerSettings.SettingsFile));
        Assert.False(File.Exists(oldFile));
        // The old file is gone, so this second Load reads the migrated file.
        Assert.Equal(80, FilenameCheckerSettings.Load().MaxLength);
    }

    [Fact]
    public void SaveThenLoadGivesTheValuesBack()
    {
        var settings = new FilenameCheckerSettings
        {
            CheckDoubleSpace = true,
            FileMask = "*.jpg",
            CustomReplaceOldValueHistory = ["IMG_", "DSC"],
            LastUpdateCheck = new DateTime(2026, 12, 1, 8, 30, 0),
        };

        settings.Save();
        FilenameCheckerSettings loaded = FilenameCheckerSettings.Load();

        Assert.True(loaded.CheckDoubleSpace);
        Assert.Equal("*.jpg", loaded.FileMask);
        Assert.Equal(["IMG_", "DSC"], loaded.CustomReplaceOldValueHistory);
        Assert.Equal(settings.LastUpdateCheck, loaded.LastUpdateCheck);
        // CheckLength was never set, so its default survives the save and load.
        Assert.True(loaded.CheckLength);
    }
}
