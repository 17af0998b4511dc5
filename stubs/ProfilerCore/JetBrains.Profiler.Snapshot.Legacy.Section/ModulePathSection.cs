// Stand-in for the older snapshots' section of module paths. Its data: an int count of processes, then each as an int
// process id, an int count of paths and the paths (length-prefixed UTF-8 strings).
using System.Collections.Generic;
using JetBrains.Profiler.Snapshot.Interface.Section.ModulePath;
using JetBrains.Profiler.Snapshot.Storage;

namespace JetBrains.Profiler.Snapshot.Legacy.Section
{
  public class ModulePathSection : IModulePathSection
  {
    /// <summary>The section type of module paths.</summary>
    public const int Type = 0x30;

    private readonly List<KeyValuePair<int, IList<string>>> myAll = new List<KeyValuePair<int, IList<string>>>();

    public ModulePathSection(ISnapshotSection section)
    {
      using (var reader = section.GetReader())
      {
        var processes = reader.ReadInt32();
        for (var i = 0; i < processes; i++)
        {
          var processId = reader.ReadInt32();
          var paths = new string[reader.ReadInt32()];
          for (var j = 0; j < paths.Length; j++)
            paths[j] = reader.ReadString();
          myAll.Add(new KeyValuePair<int, IList<string>>(processId, paths));
        }
      }
    }

    public IEnumerable<KeyValuePair<int, IList<string>>> All => myAll;
  }
}
