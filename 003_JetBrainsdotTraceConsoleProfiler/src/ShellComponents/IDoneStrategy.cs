/*
 * Contract for finishing a profiling session: it receives snapshot-done and log-done events and
 * reports the snapshots taken and their directory.
 */
using System.Collections.Generic;
using JetBrains.Profiler.Profile;
using JetBrains.Util;

namespace JetBrains.dotTrace.ConsoleProfiler.ShellComponents
{
  public interface IDoneStrategy
  {
    int TakenSnapshotsCount { get; }
    IEnumerable<FileSystemPath> TakenSnapshots { get; }
    FileSystemPath SaveSnapshotDirPath { get; }

    void OnSnapshotDone(SnapshotDoneEventArgs args);

    void OnLogDone(LogDoneEventArgs args);
  }
}
