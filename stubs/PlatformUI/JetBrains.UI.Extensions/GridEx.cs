// Stand-in for the platform's placing of a WPF element in a cell of the grid that holds it.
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
  }
}
