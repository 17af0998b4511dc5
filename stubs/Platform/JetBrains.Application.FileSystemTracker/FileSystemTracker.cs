// Stand-in for the platform's watcher of files, created as a component: it follows each file it is asked to through
// the operating system's watcher of the file's folder (a file in a folder that does not exist is not followed).
using System.Collections.Generic;
using System.IO;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  /// <summary>
  /// Watches single files, each through an operating-system watcher of its folder filtered by its
  /// name and stored under the returned cookie. While Enabled, each change, creation, deletion or
  /// rename fires Changed with one delta, and the lifetime's end disposes every watcher left.
  /// </summary>
  [ShellComponent]
  public sealed class FileSystemTracker : IFileSystemTracker
  {
    private readonly Dictionary<FileSystemTrackerRequestCookie, FileSystemWatcher> myWatchers = new Dictionary<FileSystemTrackerRequestCookie, FileSystemWatcher>();
    private readonly Signal<FileSystemChange> myChanged;

    public FileSystemTracker(Lifetime lifetime)
    {
      myChanged = new Signal<FileSystemChange>(lifetime, "FileSystemTracker.Changed");
      lifetime.OnTermination(() =>
      {
        lock (myWatchers)
        {
          UnadviseChanges(new List<FileSystemTrackerRequestCookie>(myWatchers.Keys));
        }
      });
    }

    public ISignal<FileSystemChange> Changed => myChanged;

    public bool Enabled { get; set; } = true;

    public FileSystemTrackerRequestCookie AdviseFileChanges(FileSystemPath path)
    {
      var cookie = new FileSystemTrackerRequestCookie(path);
      if (!path.Directory.ExistsDirectory)
        return cookie;
      var watcher = new FileSystemWatcher(path.Directory.FullPath, path.Name);
      FileSystemEventHandler changed = (sender, args) =>
      {
        if (Enabled)
          myChanged.Fire(new FileSystemChange(new[] {new FileSystemChangeDelta(FileSystemPath.Parse(args.FullPath))}));
      };
      watcher.Changed += changed;
      watcher.Created += changed;
      watcher.Deleted += changed;
      watcher.Renamed += (sender, args) => changed(sender, args);
      watcher.EnableRaisingEvents = true;
      lock (myWatchers)
        myWatchers[cookie] = watcher;
      return cookie;
    }

    public void UnadviseChanges(IEnumerable<FileSystemTrackerRequestCookie> cookies)
    {
      lock (myWatchers)
      {
        foreach (var cookie in cookies)
        {
          if (myWatchers.TryGetValue(cookie, out var watcher))
          {
            myWatchers.Remove(cookie);
            watcher.Dispose();
          }
        }
      }
    }
  }
}
