/*
 * Reads the module path list from a performance snapshot through the base SnapshotReader, and
 * registers both this reader and the opened storage for disposal with the lifetime.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Snapshot.Interface.Section.ModulePath;
using JetBrains.Profiler.Snapshot.Legacy;
using JetBrains.Profiler.Snapshot.Legacy.Section;
using JetBrains.Profiler.Snapshot.Storage;
using JetBrains.Util;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Progress;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class PerformanceJustModulePathReader : SnapshotReader
  {
    private readonly ISnapshotStorage myStorage;
    private const uint Magic = 0x46505444;

    public PerformanceJustModulePathReader([NotNull] Lifetime lifetime, [NotNull] FileSystemPath indexFile)
    {
      lifetime.AddDispose(this);
      myStorage = SnapshotUtil.Open(indexFile, System.IO.FileShare.Read, StreamType.Read);
      lifetime.AddDispose(myStorage);
    }

    [NotNull]
    public IEnumerable<string> ReadModulePath()
    {
      IModulePathSection modSection = null;
      // The callback returns true for each section and keeps the last module path section it sees;
      // if there is none, an empty list is returned.
      base.ReadSnapshot(myStorage, SnapshotHasValidMagic, NullProgressIndicator.Instance, section =>
        {
          if (section.Type == ModulePathSection.Type)
            modSection = new ModulePathSection(section);

          return true;
        }
      );

      if (modSection != null)
        return GetModulePaths(modSection);
      return EmptyList<string>.Instance;
    }

    private static bool SnapshotHasValidMagic(uint snapshotMagic)
    {
      if (snapshotMagic == Magic)
        return true;

      // Unsigned subtraction makes this accept exactly 0x4D455444 and 0x4D455445, the first being
      // the value EtwJustModulePathReader requires; smaller values wrap to large numbers and fail.
      if (snapshotMagic - 0x4D455444U <= 1)
        return true;

      return false;
    }

    [NotNull]
    private static IEnumerable<string> GetModulePaths(IModulePathSection section)
    {
      // Flattens the values of every entry into one list, in the order All enumerates them.
      return section.All.SelectMany(p => p.Value).ToList();
    }
  }
}
