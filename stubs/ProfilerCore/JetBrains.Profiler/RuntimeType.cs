// Stand-in for the profiler's kinds of .NET runtime that a process may host.
namespace JetBrains.Profiler
{
  public enum RuntimeType
  {
    Framework,
    Core,
    Mono
  }
}
