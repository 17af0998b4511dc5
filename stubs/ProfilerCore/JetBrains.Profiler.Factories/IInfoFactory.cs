// Stand-in for the profiler's factory of one kind of measurement (info) of a configuration: its name.
namespace JetBrains.Profiler.Factories
{
  public interface IInfoFactory
  {
    string DisplayName { get; }
  }
}
