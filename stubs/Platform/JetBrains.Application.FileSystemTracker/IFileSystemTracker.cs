// Stand-in for the platform's watcher of files: it reports the changes of the files it is asked to follow.
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Application.FileSystemTracker
{
  public interface IFileSystemTracker
  {
    /// <summary>Fired with each change of a followed file, on the watcher's thread.</summary>
    ISignal<FileSystemChange> Changed { get; }

    /// <summary>Follows the changes of the file until the cookie is handed back.</summary>
    FileSystemTrackerRequestCookie AdviseFileChanges(FileSystemPath path);

    void UnadviseChanges(IEnumerable<FileSystemTrackerRequestCookie> cookies);

    /// <summary>Whether the changes are reported; a disabled tracker reports none.</summary>
    bool Enabled { get; set; }
  }
}
