/*
 * Creates, registers and shows the main window once base startup has run.
 */
using System.Windows;

namespace FilenameChecker;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    public const string Title = "Filename Checker";

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var mainWindow = new MainWindow();
        // Setting this before Show makes Application.MainWindow refer to this window.
        MainWindow = mainWindow;
        mainWindow.Show();
    }
}
