// Stand-in for what the list of recent snapshots shows of a snapshot: the profiled process, when it was profiled, and
// with what configuration and modules, where the snapshot holds them.
using System;
using System.Collections.Generic;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.Common.Util.Snapshot.Recent
{
  public class RecentSnapshotInfo
  {
    public RecentSnapshotInfo(string processName, DateTime startTimeUtc, DateTime endTimeUtc)
    {
      ProcessName = processName;
      StartTimeUtc = startTimeUtc;
      EndTimeUtc = endTimeUtc;
    }

    public string ProcessName { get; }

    public DateTime StartTimeUtc { get; }

    public DateTime EndTimeUtc { get; }

    /// <summary>Null: the stand-in core's snapshots keep no command line.</summary>
    public string CommandLine => null;

    /// <summary>Null: the stand-in core's snapshots keep no configuration.</summary>
    public string ConfigurationXml => null;

    /// <summary>None: the stand-in core loads no modules into its snapshots.</summary>
    public IEnumerable<FileSystemPath> Modules => new FileSystemPath[0];

    /// <summary>The name the snapshot is shown and stored under: the profiled process's.</summary>
    public string GetPresentableName(ProfileConfiguration configuration) => ProcessName;
  }
}
