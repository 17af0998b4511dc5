/*
 * Describes one entry of the recent snapshots list: a read-only id and UTC start time, and
 * observable properties for its name, index file paths and list flags.
 */
using System;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// A snapshot in the list of recent snapshots.
  /// </summary>
  public interface IRecentSnapshot
  {
    string Id { get; }

    IProperty<string> Name { get; }

    IProperty<FileSystemPath> IndexFilePath { get; }

    IProperty<FileSystemPath> UnpackedIndexFilePath { get; }

    IProperty<bool> ShowInList { get; }

    IProperty<bool> ShouldBeRemoved { get; }

    IProperty<bool> IsTemporary { get; }

    DateTime StartTimeUtc { get; }
  }
}
