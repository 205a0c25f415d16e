using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixsavik.Shared;

/// <summary>
/// Raised once when a scan has ended or was stopped.
/// </summary>
public delegate void ScanReadyEventHandler(object? sender);

/// <summary>
/// Walks a directory on a background thread, so the window stays responsive while it runs, and
/// reports each folder and each file that matches the mask.
/// </summary>
public sealed class DirectoryScanner
{
    private volatile bool _active;
    private volatile bool _stopRequested;

    public string Directory { get; set; } = string.Empty;
    public string FileMask { get; set; } = "*.*";
    public bool Recursive { get; set; }
    public bool Active => _active;

    public event EventHandler<string>? FileFound;
    public event EventHandler<string>? DirectoryFound;
    public event ScanReadyEventHandler? Ready;

    public void Start()
    {
        // The events go to the caller's context (the window's dispatcher), so their handlers may
        // touch the window. Without one, they run on the scanning thread.
        SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        _stopRequested = false;
        _active = true;
        Task.Run(() =>
        {
            Walk(context, Directory);
            // Active turns false on the caller's side, just before Ready, so a new scan can never
            // be started in between and then be reported as ended.
            context.Send(_ =>
            {
                _active = false;
                Ready?.Invoke(this);
            }, null);
        });
    }

    /// <summary>
    /// Called on the context that the events go to, where an event already queued finds the
    /// request and is dropped, so none arrives after Stop.
    /// </summary>
    public void Stop()
    {
        _stopRequested = true;
    }

    private void Walk(SynchronizationContext context, string directory)
    {
        // After Stop, no further folder is listed, so the scan ends soon.
        if (_stopRequested)
        {
            return;
        }

        string[] files;
        string[] subdirectories;
        try
        {
            // All files are listed before any is reported, so a file that a handler renames is
            // not found again under its new name.
            files = System.IO.Directory.GetFiles(directory, FileMask);
            subdirectories = Recursive ? System.IO.Directory.GetDirectories(directory) : [];
        }
        catch (Exception)
        {
            // A folder that cannot be listed is skipped.
            return;
        }

        Raise(context, DirectoryFound, directory);
        foreach (string file in files)
        {
            Raise(context, FileFound, file);
        }
        foreach (string subdirectory in subdirectories)
        {
            Walk(context, subdirectory);
        }
    }

    private void Raise(SynchronizationContext context, EventHandler<string>? handler, string path)
    {
        // Send waits for the handler, and the stop request is read again on the caller's side,
        // because an event already queued when Stop runs must not arrive after it.
        if (!_stopRequested)
        {
            context.Send(_ =>
            {
                if (!_stopRequested)
                {
                    handler?.Invoke(this, path);
                }
            }, null);
        }
    }
}
