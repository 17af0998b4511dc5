// Stand-in for the profiler's factory of one kind of host options of a configuration: its name.
namespace JetBrains.Profiler.Factories
{
  public interface IHostOptionsFactory
  {
    string DisplayName { get; }
  }
}
