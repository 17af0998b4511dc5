// Stand-in for the platform's theming of a WPF window in the system's default look (the IDE's themes are a host's, not
// rebuilt): the window keeps the system's look it has.
using System.Windows;

namespace JetBrains.UI.Theming.Helpers
{
  public static class SystemDefaultThemeHelper
  {
    public static void Apply(Window window)
    {
    }

    /// <summary>The element takes the system's default theme (the theming is the host's: nothing changes here).</summary>
    public static void Apply(FrameworkElement element)
    {
    }
  }
}
