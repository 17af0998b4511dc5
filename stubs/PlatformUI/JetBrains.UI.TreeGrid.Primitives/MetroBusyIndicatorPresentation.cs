// Stand-in for the platform's thin busy indicator (a running bar) of the tree grids: its colour and whether it runs.
using System.Windows.Controls;
using System.Windows.Media;

namespace JetBrains.UI.TreeGrid.Primitives
{
  public class MetroBusyIndicatorPresentation : Control
  {
    public Brush IndicatorBrush { get; set; }

    public bool IsBusy { get; set; }
  }
}
