// Stand-in for the profiler's ways to measure calls.
namespace JetBrains.Profiler.Windows.Info
{
  public enum MeasureType
  {
    Sampling,
    Tracing,
    LineByLine
  }
}
