// Stand-in for the platform's walk up a WPF element's visual tree.
using System.Windows;
using System.Windows.Media;

namespace JetBrains.UI.Extensions
{
  public static class DependencyObjectAncestorEx
  {
    /// <summary>The element itself, or its nearest visual parent, of the type; null for none.</summary>
    public static T FindAncestor<T>(this DependencyObject element) where T : DependencyObject
    {
      for (var current = element; current != null; current = VisualTreeHelper.GetParent(current))
        if (current is T found)
          return found;
      return null;
    }
  }
}
