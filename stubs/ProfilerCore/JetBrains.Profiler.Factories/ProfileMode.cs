// Stand-in for the profiler's ways of taking a target: start it and profile it, attach to it, or start it for coverage.
namespace JetBrains.Profiler.Factories
{
  public enum ProfileMode
  {
    Profile,
    Attach,
    Cover
  }
}
