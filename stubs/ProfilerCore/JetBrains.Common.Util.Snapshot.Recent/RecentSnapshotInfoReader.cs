// Stand-in for the profiler's reader of what the list of recent snapshots shows of a snapshot, created on demand: it
// reads the plain record that the stand-in core writes as a snapshot ("Process: <id> <name>", "From: <time>",
// "To: <time>").
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Util;

namespace JetBrains.Common.Util.Snapshot.Recent
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class RecentSnapshotInfoReader : IRecentSnapshotInfoReader
  {
    public RecentSnapshotInfo Read(FileSystemPath indexFile)
    {
      var lines = File.ReadAllLines(indexFile.FullPath);

      string Field(string name) =>
        lines.FirstOrDefault(line => line.StartsWith(name + ": ", StringComparison.Ordinal))?.Substring(name.Length + 2)
        ?? throw new InvalidDataException($"{indexFile} is no snapshot: it has no {name} line.");

      DateTime Time(string name) => DateTime.Parse(Field(name), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToUniversalTime();

      var process = Field("Process");
      return new RecentSnapshotInfo(process.Substring(process.IndexOf(' ') + 1), Time("From"), Time("To"));
    }
  }
}
