// Stand-in for the platform's helpers of WPF's visual tree: the nearest ancestor of a type.
using System.Windows;
using System.Windows.Media;

namespace JetBrains.UI.Extensions
{
  public static class WindowsPresentaionTreeHelper
  {
    /// <summary>The nearest ancestor of the element that is of the type; null for none.</summary>
    public static T FindVisualAncestor<T>(DependencyObject element) where T : DependencyObject
    {
      for (var parent = element == null ? null : VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
        if (parent is T ancestor)
          return ancestor;
      return null;
    }
  }
}
