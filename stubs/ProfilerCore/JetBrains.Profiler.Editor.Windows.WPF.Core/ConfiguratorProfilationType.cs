// Stand-in for the profiler's kinds of profiling that its configurator offers.
namespace JetBrains.Profiler.Editor.Windows.WPF.Core
{
  public enum ConfiguratorProfilationType
  {
    Trace,
    Native
  }
}
