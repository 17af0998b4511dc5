// Stand-in for the platform's WPF resources that all its windows share (a host's, not rebuilt): one dictionary of the
// shell, which the products' dictionaries are merged into.
using System.Windows;
using JetBrains.Application;

namespace JetBrains.UI.Wpf
{
  [ShellComponent]
  public class PlatformResourceDictionary : IPlatformResourceDictionary
  {
    public ResourceDictionary PlatformResources { get; } = new ResourceDictionary();
  }
}
