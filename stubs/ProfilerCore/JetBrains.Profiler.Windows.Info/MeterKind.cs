// Stand-in for the profiler's clocks for time: high-resolution counter, CPU instruction, thread time, thread cycles.
namespace JetBrains.Profiler.Windows.Info
{
  public enum MeterKind
  {
    High,
    Cpu,
    Thread,
    CpuCycle
  }
}
