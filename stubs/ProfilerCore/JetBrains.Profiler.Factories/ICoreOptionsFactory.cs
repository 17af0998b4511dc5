// Stand-in for the profiler's factory of one kind of core options of a configuration: its name.
namespace JetBrains.Profiler.Factories
{
  public interface ICoreOptionsFactory
  {
    string DisplayName { get; }
  }
}
