/*
 * Draws graph edges as polylines, red when the edge's Tag holds a boxed true and black otherwise.
 * Creating and updating a visual both delegate to the renderer of whichever PolylineEdgeStyle was
 * chosen.
 */
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.UI
{
  public class HighlightEdgeStyle : SimpleAbstractEdgeStyle<Visual>
  {
    private readonly PolylineEdgeStyle defaultStyle = new PolylineEdgeStyle(Pens.Black);
    private readonly PolylineEdgeStyle hightlightStyle = new PolylineEdgeStyle(Pens.Red);

    protected override Visual CreateVisual(IEdge edge, IRenderContext renderContext)
    {
      // A Tag that is null, false or any non-bool value falls through to the black style.
      if (edge.Tag is bool && ((bool)edge.Tag))
      {
        return hightlightStyle.Renderer.GetVisualCreator(edge, hightlightStyle).CreateVisual(renderContext);
      }

      return defaultStyle.Renderer.GetVisualCreator(edge, defaultStyle).CreateVisual(renderContext);
    }

    /// <summary>
    /// Uses the same Tag test as CreateVisual, so changing Tag between calls switches which style's
    /// renderer updates the existing visual.
    /// </summary>
    protected override Visual UpdateVisual(IEdge edge, IRenderContext renderContext, Visual oldVisual)
    {
      if (edge.Tag is bool && ((bool)edge.Tag))
      {
        return hightlightStyle.Renderer.GetVisualCreator(edge, hightlightStyle).UpdateVisual(renderContext, oldVisual);
      }

      return defaultStyle.Renderer.GetVisualCreator(edge, defaultStyle).UpdateVisual(renderContext, oldVisual);
    }
  }
}
