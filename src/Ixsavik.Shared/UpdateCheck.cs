using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace Ixsavik.Shared;

/// <summary>
/// Compares the app's version with the newest one, read from version.txt beside the app's page
/// on the website. Versions are dates (yyyy-MM-dd), so the newer one sorts after the other.
/// </summary>
public static class UpdateCheck
{
    private static readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(15) };
    private static readonly TimeSpan StartupCheckInterval = TimeSpan.FromDays(7);

    public static async Task CheckNowAsync(Window owner, string appName, string currentVersion, Action<DateTime> saveLastCheck)
    {
        string? newestVersion = await ReadNewestVersionAsync(appName, saveLastCheck);
        if (newestVersion is null)
        {
            MessageBox.Show(owner, "The check for updates failed.", appName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        else if (!OfferUpdate(owner, appName, currentVersion, newestVersion))
        {
            MessageBox.Show(owner, $"{appName} is up to date.", appName, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    /// <summary>
    /// Checks at most once in seven days, and says nothing when the check fails, so a start
    /// without a network stays quiet.
    /// </summary>
    public static async Task CheckAtStartupAsync(Window owner, string appName, string currentVersion, DateTime? lastCheck, Action<DateTime> saveLastCheck)
    {
        if (lastCheck.HasValue && DateTime.Now - lastCheck.Value < StartupCheckInterval)
        {
            return;
        }
        string? newestVersion = await ReadNewestVersionAsync(appName, saveLastCheck);
        if (newestVersion is not null)
        {
            OfferUpdate(owner, appName, currentVersion, newestVersion);
        }
    }

    /// <summary>
    /// Gives null when the file cannot be read or holds no date, such as an error page.
    /// </summary>
    private static async Task<string?> ReadNewestVersionAsync(string appName, Action<DateTime> saveLastCheck)
    {
        string text;
        try
        {
            text = await Client.GetStringAsync(new Uri(new Uri(AppWebsite.SoftwarePageUrl(appName)), "version.txt"));
        }
        catch (Exception)
        {
            return null;
        }

        string version = text.Trim();
        if (!DateTime.TryParseExact(version, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
        {
            return null;
        }
        saveLastCheck(DateTime.Now);
        return version;
    }

    /// <summary>
    /// Returns whether the newest version is newer than the current one.
    /// </summary>
    private static bool OfferUpdate(Window owner, string appName, string currentVersion, string newestVersion)
    {
        if (string.CompareOrdinal(newestVersion, currentVersion) <= 0)
        {
            return false;
        }
        if (MessageBox.Show(owner, $"A new version of {appName} ({newestVersion}) is available.\nDo you want to open the website?", appName, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            HyperlinkUtilities.OpenLink(AppWebsite.SoftwarePageUrl(appName));
        }
        return true;
    }
}
