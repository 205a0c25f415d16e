using System;
using System.Diagnostics;

namespace Ixsavik.Shared;

public static class HyperlinkUtilities
{
    /// <summary>
    /// Opens the link in the default browser. A failure, such as no browser being set up, is
    /// ignored, since there is nothing more the app could do.
    /// </summary>
    public static void OpenLink(string url)
    {
        try
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch (Exception)
        {
            // Ignored.
        }
    }
}
