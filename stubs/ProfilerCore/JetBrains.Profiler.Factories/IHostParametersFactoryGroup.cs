// Stand-in for the profiler's group of host kinds that a profiling menu offers together; groups compare by identity.
namespace JetBrains.Profiler.Factories
{
  public interface IHostParametersFactoryGroup
  {
  }
}
