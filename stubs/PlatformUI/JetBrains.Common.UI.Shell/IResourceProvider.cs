// Stand-in for the profiling products' provider of WPF resources that the shell merges into its resources (the host's
// UI, not rebuilt; only named here).
using System.Windows;

namespace JetBrains.Common.UI.Shell
{
  public interface IResourceProvider
  {
    ResourceDictionary Resources { get; }

    /// <summary>Where the shell merges them.</summary>
    ResourcesTarget Target { get; }
  }
}
