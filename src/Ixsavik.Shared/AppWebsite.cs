using System;

namespace Ixsavik.Shared;

/// <summary>
/// Addresses on the maker's website. The environment variable IXSAVIK_WEBSITE replaces its base
/// address, so the app can be pointed at another server, such as the stand-in in stubs/website.
/// </summary>
public static class AppWebsite
{
    private const string DefaultBaseUrl = "https://www.ixsavik.com/";

    public static string BaseUrl
    {
        get
        {
            string? url = Environment.GetEnvironmentVariable("IXSAVIK_WEBSITE");
            return string.IsNullOrEmpty(url) ? DefaultBaseUrl : url.TrimEnd('/') + "/";
        }
    }

    /// <summary>
    /// "Filename Checker" has its page at "filename-checker/". The closing slash lets files
    /// beside the page, such as version.txt, be addressed relative to it.
    /// </summary>
    public static string SoftwarePageUrl(string appName)
    {
        return BaseUrl + appName.ToLowerInvariant().Replace(' ', '-') + "/";
    }
}
