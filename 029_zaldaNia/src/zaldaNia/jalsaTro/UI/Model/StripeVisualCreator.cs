using System.Windows;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Windows;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Shows a template over a stripe of a table node, at the stripe's bounds in the canvas (the highlight of a stripe
  /// being selected, resized or dragged, <see cref="DefaultStripeInputVisualizationHelper"/>).
  /// </summary>
  public class StripeVisualCreator : IVisualCreator
  {
    private readonly IStripe stripe;
    private readonly INode node;
    private readonly DataTemplate template;

    public StripeVisualCreator(IStripe stripe, INode node, DataTemplate template)
    {
      this.stripe = stripe;
      this.node = node;
      this.template = template;
    }

    public IStripe GetStripe()
    {
      return stripe;
    }

    /// <summary>The stripe's bounds in the canvas.</summary>
    protected virtual RectD GetBounds()
    {
      return StripeExtensions.GetRelativeBounds(stripe, node);
    }

    public Visual CreateVisual(IPaintContext ctx)
    {
      var container = new CanvasLayer();
      FrameworkElement element = CanvasControl.CreateTemplateElement(template, new PointD(0, 0));
      if (element == null)
      {
        return null;
      }
      container.Children.Add(element);
      return UpdateVisual(ctx, container);
    }

    public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      var container = oldVisual as CanvasLayer;
      if (container == null || container.Children.Count != 1)
      {
        return CreateVisual(ctx);
      }
      RectD bounds = GetBounds();
      WindowsExtensions.SetBounds((FrameworkElement) container.Children[0], new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
      return container;
    }
  }
}
