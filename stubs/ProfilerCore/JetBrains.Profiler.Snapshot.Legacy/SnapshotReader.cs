// Stand-in for the profiler's reader of older snapshots: checks the storage's magic number and hands each section on.
using System;
using System.IO;
using JetBrains.Application.Progress;
using JetBrains.Profiler.Snapshot.Storage;

namespace JetBrains.Profiler.Snapshot.Legacy
{
  public class SnapshotReader : IDisposable
  {
    /// <summary>
    /// Fails when the magic number is not one the caller reads; else gives the sections in order to the handler until it
    /// returns false, advancing the progress by one a section.
    /// </summary>
    protected void ReadSnapshot(ISnapshotStorage storage, Func<uint, bool> isValidMagic, IProgressIndicator progress,
      Func<ISnapshotSection, bool> onSection)
    {
      if (!isValidMagic(storage.Magic))
        throw new InvalidDataException($"Unexpected snapshot magic 0x{storage.Magic:X8}");
      progress.Start(storage.Sections.Count);
      foreach (var section in storage.Sections)
      {
        var goOn = onSection(section);
        progress.Advance();
        if (!goOn)
          break;
      }
    }

    public virtual void Dispose()
    {
    }
  }
}
