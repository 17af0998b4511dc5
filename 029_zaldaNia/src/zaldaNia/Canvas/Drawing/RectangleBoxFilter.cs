/*
 * Answers box hit tests for one fixed rectangle by plain overlap with the query box.
 */
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.jalsaTro.UI;

namespace zaldaNia.Canvas.Drawing
{
  public class RectangleBoxFilter : IBoxHitTester
  {
    private readonly IRectangle rectangle;

    public RectangleBoxFilter(IRectangle rectangle)
    {
      this.rectangle = rectangle;
    }

    public bool IsInBox(RectD box, CanvasContext ctx)
    {
      // The rectangle is converted again on each call, so the test uses its current values.
      return box.Intersects(RectD.FromRectangle(rectangle));
    }
  }
}
