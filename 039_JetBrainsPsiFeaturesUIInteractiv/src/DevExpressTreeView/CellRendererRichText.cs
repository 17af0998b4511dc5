/*
 * Renders cells whose data is a plain RichText by calling RichTextPainter. These cells show no
 * icons and report no hit targets. Measuring and text bounds both rest on the same painted size.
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

public class CellRendererRichText : ICellRenderer
{
  public IEnumerable<IconId> GetImages(object data)
  {
    // Returns a shared empty list, so no icon column space is reserved.
    return EmptyList<IconId>.InstanceList;
  }

  public Rectangle GetTextBounds(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams)
  {
    var text = (RichText) data;
    var textSize = RichTextPainter.GetSize(text, gc, renderParams);
    // Keeps the cell's left edge and height and takes only the width from the measured text. The
    // box may therefore be narrower or wider than the cell bounds.
    return new Rectangle(bounds.Location, new Size(textSize.Width, bounds.Height));
  }

  public void Render(IGraphicsContainer gc, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported = false)
  {
    var text = (RichText) data;
    RichTextPainter.Draw(text, gc, bounds, renderParams);
  }

  public Size Measure(IGraphicsContainer gc, object data, RenderParams renderParams)
  {
    var text = (RichText) data;
    return RichTextPainter.GetSize(text, gc, renderParams);
  }

  public object HitTest(IGraphicsContainer gc, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
  {
    // No part of the text is clickable: callers get a null target and an empty rectangle.
    hitRect = Rectangle.Empty;
    return null;
  }

  public string GetText(object data)
  {
    var text = (RichText) data;
    return text.Text;
  }
}
