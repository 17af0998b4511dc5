/*
 * Same as the RichText renderer, but for RichTextBlock data drawn through RichTextBlockPainter.
 * Each method casts the untyped data to RichTextBlock, so any other type throws
 * InvalidCastException.
 */
using System.Collections.Generic;
using System.Drawing;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.UI;
using JetBrains.UI.Controls;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView;

public class CellRendererRichTextBlock : ICellRenderer
{
  public IEnumerable<IconId> GetImages(object data)
  {
    // Returns the shared empty list, so these cells show no icons.
    return EmptyList<IconId>.InstanceList;
  }

  public Rectangle GetTextBounds(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams)
  {
    var text = (RichTextBlock) data;
    var textSize = RichTextBlockPainter.GetSize(text, gc, renderParams);
    // Uses the measured width with the cell's origin and height. For example, 80 px of text in a
    // 200×18 cell at (10, 4) yields (10, 4, 80, 18).
    return new Rectangle(bounds.Location, new Size(textSize.Width, bounds.Height));
  }

  public void Render(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported = false)
  {
    var text = (RichTextBlock) data;
    RichTextBlockPainter.Draw(text, gc, bounds, renderParams);
  }

  public Size Measure(IGraphicsContainer gc, object data, RenderParams renderParams)
  {
    var text = (RichTextBlock) data;
    return RichTextBlockPainter.GetSize(text, gc, renderParams);
  }

  public object HitTest(IGraphicsContainer gc, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
  {
    // Returns null and an empty rectangle for every point, so clicks in these cells never hit a
    // sub-element.
    hitRect = Rectangle.Empty;
    return null;
  }

  public string GetText(object data)
  {
    var text = (RichTextBlock) data;
    return text.Text;
  }
}
