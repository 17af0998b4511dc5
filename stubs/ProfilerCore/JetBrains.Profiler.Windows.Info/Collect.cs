// Stand-in for the memory profiler's choice of whether allocations are collected.
namespace JetBrains.Profiler.Windows.Info
{
  public enum Collect
  {
    Disabled,
    Enabled
  }
}
