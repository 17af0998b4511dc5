// Stand-in for the profiler's news of a saved snapshot: its index file and identity.
using JetBrains.Profiler.Profile.Bridge;
using JetBrains.Util;

namespace JetBrains.Profiler.Profile
{
  public class SnapshotDoneEventArgs
  {
    public SnapshotDoneEventArgs(FileSystemPath indexFile, SnapshotIdentity snapshotIdentity)
    {
      IndexFile = indexFile;
      SnapshotIdentity = snapshotIdentity;
    }

    public FileSystemPath IndexFile { get; }

    public SnapshotIdentity SnapshotIdentity { get; }
  }
}
