/*
 * Renders a bare RichText in a tree cell. Measuring, drawing and text lookup go to the RichText
 * itself, while icons, hit-testing and tooltips are switched off by returning empty or null
 * values.
 */
using System.Collections.Generic;
using System.Drawing;
using JetBrains.CommonControls;
using JetBrains.UI;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  public class CellRendererRichText : ICellRenderer
  {
    public IEnumerable<JetBrains.UI.Icons.IconId> GetImages(object data)
    {
      return EmptyList<JetBrains.UI.Icons.IconId>.InstanceList;
    }

    /// <summary>
    /// Keeps the cell's location and height but takes the width from the measured text: bounds
    /// (10,20,200,16) with text 80 wide give (10,20,80,16).
    /// </summary>
    public Rectangle GetTextBounds(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams)
    {
      // Any data that is not RichText throws InvalidCastException here and in the other casting
      // members.
      var richText = (RichText) data;
      var size = richText.GetSize(graphics, renderParams);
      return new Rectangle(bounds.Location, new Size(size.Width, bounds.Height));
    }

    public void Render(Graphics graphics, Rectangle bounds, object data, RenderParams renderParams, bool isAnimationSupported)
    {
      var richText = (RichText) data;
      richText.Draw(graphics, bounds, renderParams);
    }

    public Size Measure(Graphics graphics, object data, RenderParams renderParams)
    {
      var richText = (RichText) data;
      return richText.GetSize(graphics, renderParams);
    }

    /// <summary>
    /// No part of the cell is interactive, so callers get a null hit object and an empty rectangle.
    /// </summary>
    public object HitTest(Graphics graphics, Point point, Rectangle bounds, object data, RenderParams renderParams, out Rectangle hitRect)
    {
      hitRect = Rectangle.Empty;
      return null;
    }

    /// <summary>
    /// An empty rectangle here and a null painter below together mean the cell offers no tooltip.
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
      var richText = (RichText) data;
      return richText.Text;
    }
  }
}
