using System;
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Profiler.Configuration;
using JetBrains.Util;

namespace JetBrains.Profiler.ProfilingSessions.RecentSnapshots
{
  /// <summary>
  /// A recent snapshot as its stored entry was when it was read. The modules are read when asked for.
  /// </summary>
  public class RecentSnapshot : IRecentSnapshot
  {
    private readonly Func<IEnumerable<string>> myReadModules;

    public RecentSnapshot(Func<IEnumerable<string>> readModules)
    {
      myReadModules = readModules;
    }

    public string Id { get; internal set; }

    public IProperty<string> Name { get; internal set; }

    public IProperty<FileSystemPath> IndexFilePath { get; internal set; }

    public IProperty<FileSystemPath> UnpackedIndexFilePath { get; internal set; }

    public IProperty<bool> IsFavorite { get; internal set; }

    public IProperty<DateTime> LastAccessDate { get; internal set; }

    public IProperty<bool> ShowInList { get; internal set; }

    public IProperty<bool> ShouldBeRemoved { get; internal set; }

    public IProperty<bool> IsTemporary { get; internal set; }

    public DateTime StartTimeUtc { get; internal set; }

    public DateTime EndTimeUtc { get; internal set; }

    public string ProcessName { get; internal set; }

    public string CommandLine { get; internal set; }

    public ProfileConfiguration Configuration { get; internal set; }

    public IEnumerable<string> Modules => myReadModules();

    /// <summary>
    /// The size of the snapshot's index file; throws when it is missing.
    /// </summary>
    public static long CalculateSize(FileSystemPath indexFilePath) => indexFilePath.GetFileLength();

    public static bool IndexFileExists(FileSystemPath indexFilePath) => indexFilePath.ExistsFile;
  }
}
