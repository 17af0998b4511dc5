// Stand-in for the platform's WPF view of a tree grid (a host control, not rebuilt): a list of the rows, whose
// focused row is the one selected.
using System.Windows.Controls;

namespace JetBrains.UI.Controls.TreeGrid
{
  public class TreeGridView : ListView
  {
    /// <summary>The row that has the keyboard focus: the selected one.</summary>
    public object FocusedItem => SelectedItem;
  }
}
