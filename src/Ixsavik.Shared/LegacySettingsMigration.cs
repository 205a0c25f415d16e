using System;
using System.IO;
using System.Text.Json;
using Microsoft.Win32;

namespace Ixsavik.Shared;

/// <summary>
/// Moves the settings of an earlier version (a file under the roaming application data, a key
/// under HKEY_CURRENT_USER\Software) into the JSON settings file.
/// </summary>
public static class LegacySettingsMigration
{
    public static string OldRoamingRoot => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

    /// <summary>
    /// The old settings are removed only once they are saved as JSON, so none are lost when the
    /// save fails.
    /// </summary>
    public static T Load<T>(string settingsFile, Func<T?> readOld, Action removeOld) where T : class, new()
    {
        if (File.Exists(settingsFile))
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(settingsFile)) ?? new T();
        }

        T? settings = readOld();
        if (settings is null)
        {
            return new T();
        }
        JsonSettingsFile.Save(settingsFile, settings);
        removeOld();
        return settings;
    }

    /// <summary>
    /// Only Windows has a registry; elsewhere there is never an old key.
    /// </summary>
    public static RegistryKey? OpenOldRegistryKey(string name)
    {
        return OperatingSystem.IsWindows() ? Registry.CurrentUser.OpenSubKey(@"Software\" + name) : null;
    }

    /// <summary>
    /// The old version kept a window's bounds as DWORD values named after the window, such as
    /// "MainWindowLeft". Without a stored width there is no position.
    /// </summary>
    public static WindowPosition? ReadWindowPosition(RegistryKey key, string name)
    {
        if (key.GetValue(name + "Width") is not int width)
        {
            return null;
        }
        return new WindowPosition
        {
            Left = (int)key.GetValue(name + "Left", 0),
            Top = (int)key.GetValue(name + "Top", 0),
            Width = width,
            Height = (int)key.GetValue(name + "Height", 0),
            Maximized = (int)key.GetValue(name + "Maximized", 0) != 0,
        };
    }

    public static void DeleteOldFile(string path)
    {
        // File.Delete throws when the folder is missing, as it is when only the registry key was
        // left.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void DeleteOldRegistryKey(string name)
    {
        if (OperatingSystem.IsWindows())
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + name, throwOnMissingSubKey: false);
        }
    }
}
