// Stand-in for the platform's definition of a tree grid's column (the host draws the grid): its header, its width and
// the template of its cells.
using System.Windows;

namespace JetBrains.UI.Controls.TreeGrid
{
  public class TreeGridColumnDefinition
  {
    public object Header { get; set; }

    public GridLength Width { get; set; } = GridLength.Auto;

    public DataTemplate CellTemplate { get; set; }
  }
}
