/*
 * Reads module path strings from a raw timeline snapshot. The constructor opens the index file for
 * reading, ties the storage's disposal to the lifetime and rejects an unexpected magic value.
 * ReadModulePath gathers offsets from an index section and reads a length-prefixed UTF-16 string
 * at each offset from one module section, native entries first, then managed.
 */
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Snapshot.Storage;
using JetBrains.Util;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  [UsedImplicitly]
  public class EtwJustModulePathReader
  {
    private const int NativeModuleSectionType = 0x857;
    private const int ManagedModuleSectionType = 0x856;
    private const int ModuleSectionType = 0x861;

    private readonly ISnapshotStorage myStorage;

    public EtwJustModulePathReader([NotNull] Lifetime lifetime, [NotNull] FileSystemPath indexFile)
    {
      myStorage = SnapshotUtil.Open(indexFile, FileShare.Read, StreamType.Read);
      // open storage
      lifetime.AddDispose(myStorage);
      if (myStorage.Magic != 0x4D455444)
        throw new System.Exception("Raw Timeline snapshot expected");
    }

    [NotNull]
    public IEnumerable<string> ReadModulePath()
    {
      var modPaths = new List<string>();

      ReadModulePath(modPaths, true);
      ReadModulePath(modPaths, false);

      return modPaths;
    }

    private void ReadModulePath(ICollection<string> paths, bool native)
    {
      // Native index entries are packed 8-byte offsets; for managed entries, 8 bytes are skipped
      // before each offset. Both kinds point into the same module section, and a missing section
      // or empty offset list adds nothing.
      var offsets = native ? GetNativeOffsets(NativeModuleSectionType, 0) : GetNativeOffsets(ManagedModuleSectionType, 8);
      var section = myStorage.Sections.FirstOrDefault(s => s.Type == ModuleSectionType);
      if (section == null || offsets.Count < 1)
        return;
      
      using (var reader = section.GetReader())
      {
        for (var i = 0; i < offsets.Count; ++i)
        {
          reader.BaseStream.Position = offsets[i];
          var size = reader.ReadInt32();
          var data = reader.ReadBytes(size);
          // Each record is a 32-bit byte count followed by that many bytes; the final two bytes,
          // one UTF-16 code unit, are left out of the string.
          paths.Add(Encoding.Unicode.GetString(data, 0, data.Length - 2));
        }
      }
    }

    [NotNull]
    private IList<long> GetNativeOffsets(int sectionType, int offset)
    {
      var offsets = new List<long>();
      var section = myStorage.Sections.FirstOrDefault(s => s.Type == sectionType);
      if (section == null)
        return offsets;

      using (var reader = section.GetReader())
      {
        // Reads until the position reaches the section size, so a 32-byte section read with an
        // offset of 8 yields two offsets.
        while (reader.BaseStream.Position < section.Size)
        {
          // Slight header offset
          if (offset > 0)
            reader.BaseStream.Position += offset;
          offsets.Add(reader.ReadInt64());
        }
      }

      return offsets;
    }
  }
}
