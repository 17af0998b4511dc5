// Stand-in for the memory profiler's measurement: what the core collects besides the heap.
using JetBrains.Profiler.Configuration.Info;

namespace JetBrains.Profiler.Windows.Info
{
  public class MemoryInfo : IInfo
  {
    public Collect CollectAllocations { get; set; }

    public bool CollectFinalizers { get; set; }

    /// <summary>Whether the tests of the memory unit-testing framework are instrumented.</summary>
    public bool DmuInstrumenter { get; set; }
  }
}
