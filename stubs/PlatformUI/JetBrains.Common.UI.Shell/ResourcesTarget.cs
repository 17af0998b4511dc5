// Stand-in for the places where the profiling products' shell merges a provider's WPF resources.
namespace JetBrains.Common.UI.Shell
{
  public enum ResourcesTarget
  {
    Application
  }
}
