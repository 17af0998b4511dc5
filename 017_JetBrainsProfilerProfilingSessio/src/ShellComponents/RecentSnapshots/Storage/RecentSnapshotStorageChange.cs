/*
 * Bundles one storage update as three sequences: changed snapshots, newly added live snapshots and
 * the Ids of removed snapshots. Null sequences are rejected, so a change with nothing in it must
 * use empty sequences, as Empty does.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Profiler.ProfilingSessions.RecentSnapshots;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.ShellComponents.RecentSnapshots.Storage
{
  public class RecentSnapshotStorageChange
  {
    /// <summary>
    /// Built from empty arrays, so IsEmpty is true for it.
    /// </summary>
    public static readonly RecentSnapshotStorageChange Empty = new RecentSnapshotStorageChange(Array.Empty<RecentSnapshot>(), Array.Empty<LiveRecentSnapshot>(), Array.Empty<string>());

    public RecentSnapshotStorageChange([NotNull] IEnumerable<RecentSnapshot> changed, [NotNull] IEnumerable<LiveRecentSnapshot> added, [NotNull] IEnumerable<string> removed)
    {
      Changed = changed ?? throw new ArgumentNullException(nameof(changed));
      Added = added ?? throw new ArgumentNullException(nameof(added));
      Removed = removed ?? throw new ArgumentNullException(nameof(removed));
    }

    public IEnumerable<RecentSnapshot> Changed { get; }

    public IEnumerable<LiveRecentSnapshot> Added { get; }

    public IEnumerable<string> Removed { get; }

    /// <summary>
    /// True only when all three sequences are empty; lazy sequences are enumerated here and again
    /// by any later reader.
    /// </summary>
    public bool IsEmpty() => Changed.IsEmpty() && Added.IsEmpty() && Removed.IsEmpty();
  }
}
