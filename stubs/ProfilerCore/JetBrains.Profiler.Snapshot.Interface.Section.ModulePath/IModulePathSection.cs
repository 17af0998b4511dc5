// Stand-in for the profiler's section of module paths: the paths of the modules loaded, by process id.
using System.Collections.Generic;

namespace JetBrains.Profiler.Snapshot.Interface.Section.ModulePath
{
  public interface IModulePathSection
  {
    IEnumerable<KeyValuePair<int, IList<string>>> All { get; }
  }
}
