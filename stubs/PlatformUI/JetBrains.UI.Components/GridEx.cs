// Stand-in for the platform's helpers of WPF grids: a child added in a new row of the height given ("*", "Auto", a
// number of pixels).
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.UI.Components
{
  public static class GridEx
  {
    public static void AddRowChild(this Grid grid, string height, UIElement child)
    {
      grid.RowDefinitions.Add(new RowDefinition {Height = (GridLength) new GridLengthConverter().ConvertFromInvariantString(height)});
      Grid.SetRow(child, grid.RowDefinitions.Count - 1);
      grid.Children.Add(child);
    }
  }
}
