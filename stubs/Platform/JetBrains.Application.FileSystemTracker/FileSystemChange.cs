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

    public void VisitDeltasRecursively(System.Action<FileSystemChangeDelta> visitor)
    {
      foreach (var delta in Deltas)
        visitor(delta);
    }
  }
}
