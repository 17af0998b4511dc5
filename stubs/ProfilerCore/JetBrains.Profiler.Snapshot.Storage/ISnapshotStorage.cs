// Stand-in for the profiler's snapshot storage: a snapshot file's magic number and its sections (see SnapshotUtil.Open).
using System;
using System.Collections.Generic;

namespace JetBrains.Profiler.Snapshot.Storage
{
  public interface ISnapshotStorage : IDisposable
  {
    /// <summary>The number that tells the kind of snapshot.</summary>
    uint Magic { get; }

    /// <summary>The sections in the order they stand in the file.</summary>
    IList<ISnapshotSection> Sections { get; }
  }
}
