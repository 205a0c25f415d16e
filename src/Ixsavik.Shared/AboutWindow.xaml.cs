using System;
using System.Windows;

namespace Ixsavik.Shared;

public partial class AboutWindow : Window
{
    public AboutWindow(string appName, string version, int firstYear)
    {
        InitializeComponent();
        Title = "About " + appName;
        NameText.Text = appName;
        VersionText.Text = "Version " + version;
        // The span ends with the current year, so it never needs updating.
        CopyrightText.Text = $"© {firstYear}–{DateTime.Now.Year}";
    }
}
