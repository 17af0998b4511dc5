// Stand-in for the platform's WPF resources that all its windows share; a product merges its own dictionaries into them.
using System.Windows;

namespace JetBrains.UI.Wpf
{
  public interface IPlatformResourceDictionary
  {
    ResourceDictionary PlatformResources { get; }
  }
}
