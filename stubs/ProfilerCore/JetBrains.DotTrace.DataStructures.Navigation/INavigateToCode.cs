// Stand-in for the profiler's navigation from a function of a snapshot to its source code, which the IDE hands in.
namespace JetBrains.DotTrace.DataStructures.Navigation
{
  public interface INavigateToCode
  {
  }
}
