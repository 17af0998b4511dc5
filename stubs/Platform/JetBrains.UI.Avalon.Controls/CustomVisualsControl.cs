// Stand-in for the platform's WPF element that shows one panel as its only visual child.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JetBrains.UI.Avalon.Controls
{
  /// <summary>
  /// Takes the panel's desired size; arranges the panel over the whole final area.
  /// </summary>
  public class CustomVisualsControl<TPanel> : FrameworkElement where TPanel : Panel, new()
  {
    public CustomVisualsControl()
    {
      Panel = new TPanel();
      AddVisualChild(Panel);
      AddLogicalChild(Panel);
    }

    public TPanel Panel { get; }

    protected override int VisualChildrenCount => 1;

    protected override Visual GetVisualChild(int index) => Panel;

    protected override Size MeasureOverride(Size availableSize)
    {
      Panel.Measure(availableSize);
      return Panel.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      Panel.Arrange(new Rect(finalSize));
      return finalSize;
    }
  }
}
