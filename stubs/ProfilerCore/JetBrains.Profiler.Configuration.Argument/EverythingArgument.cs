// Stand-in for the profiler's target that is every .NET process started while profiling runs.
namespace JetBrains.Profiler.Configuration.Argument
{
  public class EverythingArgument : IArgument
  {
  }
}
