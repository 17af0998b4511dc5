// Stand-in for a section of the profiler's snapshot storage: its type, its size in bytes and a reader of its data.
using System.IO;

namespace JetBrains.Profiler.Snapshot.Storage
{
  public interface ISnapshotSection
  {
    int Type { get; }

    long Size { get; }

    /// <summary>A reader of the section's data alone: position 0 is the section's first byte.</summary>
    BinaryReader GetReader();
  }
}
