/*
 * Applies the same cell-renderer contract to RichTextBlock. Size, drawing and plain text come from
 * the block's GetSize, Draw and Text, while images, hit-testing and tooltips are all disabled.
 */
using System.Collections.Generic;
using System.Drawing;
using JetBrains.CommonControls;
using JetBrains.UI;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class CellRendererRichTextBlock : ICellRenderer
  {
    public IEnumerable<JetBrains.UI.Icons.IconId> GetImages(object data)
    {
      return EmptyList<JetBrains.UI.Icons.IconId>.InstanceList;
    }

    /// <summary>
    /// Width comes from the measured block and height from the cell: a block 120 wide in cell
    /// (0,40,300,18) gives (0,40,120,18). The width is not clamped, so a block wider than the cell
    /// yields bounds past its edge.
    /// </summary>
    public Rectangle GetTextBounds(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams)
    {
      var richText = (RichTextBlock) data;
      var size = richText.GetSize(graphics, renderParams);
      return new Rectangle(bounds.Location, new Size(size.Width, bounds.Height));
    }

    public void Render(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported)
    {
      var richText = (RichTextBlock) data;
      richText.Draw(graphics, bounds, renderParams);
    }

    public Size Measure(Graphics graphics, object data, RenderParams renderParams)
    {
      var richText = (RichTextBlock) data;
      return richText.GetSize(graphics, renderParams);
    }

    /// <summary>
    /// Nothing inside the block is hit-testable, so the result is always null with an empty
    /// rectangle.
    /// </summary>
    public object HitTest(Graphics graphics, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
    {
      hitRect = Rectangle.Empty;
      return null;
    }

    /// <summary>
    /// Returning an empty rectangle, together with the null painter below, leaves this cell without
    /// a tooltip.
    /// </summary>
    public Rectangle GetToolTipRectangle(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams)
    {
      return Rectangle.Empty;
    }

    public IWindowlessControl GetToolTipPainter(object data, RenderParams renderParams)
    {
      return null;
    }

    public string GetText(object data)
    {
      // Any data that is not a RichTextBlock throws InvalidCastException, as in every casting
      // member here.
      var richText = (RichTextBlock) data;
      return richText.Text;
    }
  }
}
