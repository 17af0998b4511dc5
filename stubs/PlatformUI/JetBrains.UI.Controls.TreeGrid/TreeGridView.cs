// Stand-in for the platform's WPF view of a tree grid (a host control, not rebuilt): a list of the rows, whose
// focused row is the one selected; the element under a point, and the keys it leaves to a derived grid.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JetBrains.UI.Controls.TreeGrid
{
  public class TreeGridView : ListView
  {
    /// <summary>Fired with the item whose row is expanded.</summary>
    public event System.Action<object> Expanded;

    /// <summary>Fires Expanded for the item.</summary>
    public void Expand(object item) => Expanded?.Invoke(item);

    /// <summary>Holds the grid's items unchanged until disposed.</summary>
    public System.IDisposable UsingAccessBrackets()
    {
      System.Threading.Monitor.Enter(myAccess);
      return JetBrains.DataFlow.Disposable.CreateAction(() => System.Threading.Monitor.Exit(myAccess));
    }

    private readonly object myAccess = new object();

    /// <summary>The items the grid shows.</summary>
    public System.Collections.IEnumerable GetItemsSource() => ItemsSource ?? Items;

    /// <summary>The row that has the keyboard focus: the selected one.</summary>
    public object FocusedItem
    {
      get => SelectedItem;
      set => SelectedItem = value;
    }

    /// <summary>Fired with the selected item before and after the selection changes.</summary>
    public event DependencyPropertyChangedEventHandler SelectedItemChanged;

    /// <summary>The items selected, in the order they were selected.</summary>
    public new TreeGridSelectedItems SelectedItems { get; } = new TreeGridSelectedItems();

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
      foreach (var item in e.RemovedItems)
        SelectedItems.Remove(item);
      foreach (var item in e.AddedItems)
        SelectedItems.Add(item);
      base.OnSelectionChanged(e);
      var oldItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
      SelectedItemChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(SelectedItemProperty, oldItem, SelectedItem));
    }

    /// <summary>The element under the point; null for none.</summary>
    protected DependencyObject HitTest(Point position) => InputHitTest(position) as DependencyObject;

    /// <summary>True when the key was handled.</summary>
    protected virtual bool AdditinonalHandleOnKeyDown(Key key) => false;

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (AdditinonalHandleOnKeyDown(e.Key))
      {
        e.Handled = true;
        return;
      }
      base.OnKeyDown(e);
    }
  }
}
