using System;
using System.IO;
using System.Text.Json;

namespace Ixsavik.Shared;

/// <summary>
/// The JSON settings file of an app, kept in the maker's folder under the user's roaming
/// application data.
/// </summary>
public static class JsonSettingsFile
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true };

    public static string DefaultPath(string name)
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ixsavik", name + ".json");
    }

    public static void Save<T>(string path, T value)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(value, Options));
    }
}
