// Stand-in for the platform's renderer of a tree view's cell: the data's images and text, measured, drawn and hit-tested
// on a GDI+ surface.
using System.Collections.Generic;
using System.Drawing;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.Application.UI.Controls
{
  public interface ICellRenderer
  {
    IEnumerable<IconId> GetImages(object data);

    Rectangle GetTextBounds(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams);

    void Render(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported = false);

    Size Measure(IGraphicsContainer gc, object data, RenderParams renderParams);

    /// <summary>The part of the data under the point (null for none), and its area.</summary>
    object HitTest(IGraphicsContainer gc, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect);

    string GetText(object data);
  }
}
