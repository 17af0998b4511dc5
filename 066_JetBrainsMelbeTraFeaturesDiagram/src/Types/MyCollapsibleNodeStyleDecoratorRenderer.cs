/*
 * Renders collapse toggles for group nodes as the base renderer does, but gives each created
 * button a foreground brush built from the color fixed at construction.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using JetBrains.Annotations;
using JetBrains.Diagramming.Wrapper;
using zaldaNia.Canvas.Drawing;
using zaldaNia.jalsaTro.UI.Drawing;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
  public class MyCollapsibleNodeStyleDecoratorRenderer : CollapsibleNodeStyleDecoratorRenderer
  {
    private readonly Color myColor;

    public MyCollapsibleNodeStyleDecoratorRenderer(Color color)
    {
      myColor = color;
    }

    [NotNull]
    protected override ToggleButton CreateButton([NotNull] IPaintContext ctx)
    {
      var toggleButton = base.CreateButton(ctx);
      // Every call builds a new brush from the stored color, so all toggles from one renderer
      // share the same tint.
      toggleButton.Foreground = new SolidColorBrush(myColor);
      return toggleButton;
    }
  }
}
