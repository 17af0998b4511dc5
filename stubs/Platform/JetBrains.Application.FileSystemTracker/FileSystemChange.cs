// Stand-in for the platform's report of changes in the file system: one delta for each path that changed.
using System.Collections.Generic;

namespace JetBrains.Application.FileSystemTracker
{
  public sealed class FileSystemChange
  {
    public FileSystemChange(IList<FileSystemChangeDelta> deltas)
    {
      Deltas = deltas;
    }

    public IList<FileSystemChangeDelta> Deltas { get; }
  }
}
