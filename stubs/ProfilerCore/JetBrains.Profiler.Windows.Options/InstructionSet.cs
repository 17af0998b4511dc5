// Stand-in for the profiler's core setting InstructionSet; the parts name no member of it.
namespace JetBrains.Profiler.Windows.Options
{
  public enum InstructionSet
  {
  }
}
