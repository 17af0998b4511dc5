// Stand-in for the platform's placing of a WPF element in a cell of the grid that holds it, or in a new row of it.
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.UI.Extensions
{
  public static class GridEx
  {
    /// <summary>Sets the element's row and column, and how many it spans; gives the element.</summary>
    public static T InGrid<T>(this T element, int row, int column, int rowSpan = 1, int columnSpan = 1) where T : UIElement
    {
      Grid.SetRow(element, row);
      Grid.SetColumn(element, column);
      Grid.SetRowSpan(element, rowSpan);
      Grid.SetColumnSpan(element, columnSpan);
      return element;
    }

    /// <summary>Adds the child in a new row of the length given in the unit (a star's share, pixels, or auto).</summary>
    public static void AddRowChild(this Grid grid, GridUnitType unitType, UIElement child, double length)
    {
      grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(length, unitType)});
      Grid.SetRow(child, grid.RowDefinitions.Count - 1);
      grid.Children.Add(child);
    }
  }
}
