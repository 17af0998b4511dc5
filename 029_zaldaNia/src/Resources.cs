// Stand-in for the canvas library's hidden resource store (Resources), which is not in the repository. It holds no
// resource: its dictionary is empty.
using System.Windows;

internal static class Resources
{
  private static readonly ResourceDictionary resources = new ResourceDictionary();

  internal static ResourceDictionary a()
  {
    return resources;
  }
}
