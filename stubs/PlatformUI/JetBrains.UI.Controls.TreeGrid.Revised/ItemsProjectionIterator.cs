// Stand-in for the platform's walk over the items a tree grid shows (the projection of its source): each item.
using System.Collections;
using System.Collections.Generic;

namespace JetBrains.UI.Controls.TreeGrid.Revised
{
  public static class ItemsProjectionIterator
  {
    public static IEnumerable<object> Enumerate(IEnumerable itemsSource)
    {
      foreach (var item in itemsSource)
        yield return item;
    }
  }
}
