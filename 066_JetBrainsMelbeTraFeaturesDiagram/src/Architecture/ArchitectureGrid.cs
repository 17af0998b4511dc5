using System.Windows;
using System.Windows.Controls;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture
{
  /// <summary>
  /// The architecture diagram's tab: the toolbox of projects on the left, the diagram's graph control on the right.
  /// </summary>
  public class ArchitectureGrid : Grid
  {
    public ArchitectureGrid()
    {
      ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
      ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
      SetColumn(GraphControlContainer, 1);
      Children.Add(Toolbox);
      Children.Add(GraphControlContainer);
    }

    public Grid Toolbox { get; } = new Grid {Width = 250};

    public Grid GraphControlContainer { get; } = new Grid();
  }
}
