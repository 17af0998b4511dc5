// Stand-in for the platform's selected items of a tree grid, which tell of each item added to the selection.
using System;
using System.Collections.ObjectModel;

namespace JetBrains.UI.Controls.TreeGrid
{
  public class TreeGridSelectedItems : Collection<object>
  {
    /// <summary>Fired with each item added to the selection.</summary>
    public event Action<object> Added;

    protected override void InsertItem(int index, object item)
    {
      base.InsertItem(index, item);
      Added?.Invoke(item);
    }
  }
}
