/*
 * Draws the collapse/expand toggle of a collapsible node decorator in a fixed foreground color
 * that is given at construction. Everything else about the button comes from the base renderer.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.UI.Drawing;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class MyCollapsibleNodeStyleDecoratorRenderer : CollapsibleNodeStyleDecoratorRenderer
  {
    private readonly System.Windows.Media.Color myColor;

    public MyCollapsibleNodeStyleDecoratorRenderer(System.Windows.Media.Color color)
    {
      myColor = color;
    }

    protected override ToggleButton CreateButton(IRenderContext ctx)
    {
      ToggleButton button = base.CreateButton(ctx);
      // Only the foreground is changed, and each created button gets its own new brush built from
      // the stored color.
      button.Foreground = new SolidColorBrush(myColor);
      return button;
    }
  }
}
