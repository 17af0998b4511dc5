// Stand-in for the platform's walks of a WPF element's trees: its descendants of a type (the logical tree, with the
// visual tree of what is shown), its visual descendants and its nearest visual ancestor of a type.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace JetBrains.UI.Extensions
{
  public static class DependencyObjectDescendantsEx
  {
    /// <summary>The descendants of the type, depth first, each once.</summary>
    public static IEnumerable<T> FindDescendants<T>(this DependencyObject element) where T : DependencyObject =>
      Walk(element, true).OfType<T>();

    /// <summary>The first descendant of the type; null for none.</summary>
    public static T FindDescendant<T>(this DependencyObject element) where T : DependencyObject => element.FindDescendants<T>().FirstOrDefault();

    /// <summary>The descendants of the type in the visual tree, depth first.</summary>
    public static IEnumerable<T> FindVisualDescendants<T>(this DependencyObject element) where T : DependencyObject =>
      Walk(element, false).OfType<T>();

    /// <summary>The first descendant of the type in the visual tree; null for none.</summary>
    public static T FindVisualDescendant<T>(this DependencyObject element) where T : DependencyObject =>
      element.FindVisualDescendants<T>().FirstOrDefault();

    /// <summary>The nearest ancestor of the type in the visual tree; null for none.</summary>
    public static T FindVisualAncestor<T>(this DependencyObject element) where T : DependencyObject =>
      WindowsPresentaionTreeHelper.FindVisualAncestor<T>(element);

    private static IEnumerable<DependencyObject> Walk(DependencyObject root, bool logical)
    {
      var seen = new HashSet<DependencyObject> {root};
      var stack = new Stack<DependencyObject>();
      stack.Push(root);
      while (stack.Count > 0)
      {
        var current = stack.Pop();
        if (current != root)
          yield return current;
        var children = new List<DependencyObject>();
        if (logical)
          children.AddRange(LogicalTreeHelper.GetChildren(current).OfType<DependencyObject>());
        if (current is Visual || current is System.Windows.Media.Media3D.Visual3D)
          for (var i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
            children.Add(VisualTreeHelper.GetChild(current, i));
        for (var i = children.Count - 1; i >= 0; i--)
          if (seen.Add(children[i]))
            stack.Push(children[i]);
      }
    }
  }
}
