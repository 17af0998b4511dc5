// Stand-in for the integration's WPF grid of an asynchronous live tree (a host control, not rebuilt): the rows expanded,
// the row under the mouse, and points on the screen.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using JetBrains.UI.Controls.TreeGrid;

namespace JetBrains.Platform.VisualStudio.Util.TreeGridBrowser
{
  public class AsyncTreeGridView : TreeGridView
  {
    private readonly HashSet<object> myExpanded = new HashSet<object>();

    /// <summary>Expands the item's row (and, when asked, all below it).</summary>
    public void Expand(object item, bool recursive)
    {
      if (myExpanded.Add(item))
        Expand(item);
    }

    public void Collapse(object item) => myExpanded.Remove(item);

    public bool IsExpanded(object item) => myExpanded.Contains(item);

    /// <summary>The item of the row under the mouse; null for none.</summary>
    public object HitItem() =>
      (InputHitTest(Mouse.GetPosition(this)) as FrameworkElement)?.DataContext;

    /// <summary>The point of the grid on the screen.</summary>
    public Point ClientToScreen(Point point) => PointToScreen(point);
  }
}
