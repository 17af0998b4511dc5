// Stand-in for the platform's painting of a presented block with GDI+: its images' room (the host's icons are not drawn
// here), then its lines of rich text.
using System.Drawing;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.UI.RichText;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.Controls.Utils
{
  public static class PresentableItemBlockRenderer
  {
    private const int IconSize = 16;

    /// <summary>
    /// Only the rich text is painted here, starting after the room kept for the images. The images
    /// themselves are never drawn in this stub, unlike the platform's renderer, which paints the
    /// block's icons there.
    /// </summary>
    public static void Render(IGraphicsContainer gc, PresentableItemBlock item, Rectangle bounds, RenderParams renderParams, ITheming theming) =>
      RichTextBlockPainter.Draw(item.RichText, gc, GetRichTextRectangle(gc, bounds, item, renderParams, theming), renderParams);

    public static Size Measure(IGraphicsContainer gc, PresentableItemBlock item, RenderParams renderParams, ITheming theming)
    {
      var size = RichTextBlockPainter.GetSize(item.RichText, gc, renderParams);
      return new Size(ImagesWidth(item) + size.Width, System.Math.Max(item.Images.Count > 0 ? IconSize : 0, size.Height));
    }

    // The older painting on a GDI+ graphics, as on its surface.
    public static void Render(Graphics graphics, PresentableItemBlock item, Rectangle bounds, RenderParams renderParams, ITheming theming)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        Render(gc, item, bounds, renderParams, theming);
    }

    public static Size Measure(Graphics graphics, PresentableItemBlock item, RenderParams renderParams, ITheming theming)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return Measure(gc, item, renderParams, theming);
    }

    public static Rectangle GetTextBounds(Graphics graphics, Rectangle bounds, PresentableItemBlock item, RenderParams renderParams, ITheming theming)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return GetTextBounds(gc, bounds, item, renderParams, theming);
    }

    public static Rectangle GetRichTextRectangle(Graphics graphics, Rectangle bounds, PresentableItemBlock item, RenderParams renderParams, ITheming theming)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return GetRichTextRectangle(gc, bounds, item, renderParams, theming);
    }

    public static object HitTest(Graphics graphics, Point point, Rectangle bounds, PresentableItemBlock item, RenderParams renderParams, ITheming theming, out Rectangle hitRect)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return HitTest(gc, point, bounds, item, renderParams, theming, out hitRect);
    }

    /// <summary>The text's room in the bounds: after the images, as wide as the text.</summary>
    public static Rectangle GetTextBounds(IGraphicsContainer gc, Rectangle bounds, PresentableItemBlock item, RenderParams renderParams, ITheming theming) =>
      new Rectangle(bounds.Left + ImagesWidth(item), bounds.Top, RichTextBlockPainter.GetSize(item.RichText, gc, renderParams).Width, bounds.Height);

    /// <summary>Where the text is drawn: after the images, to the bounds' right edge.</summary>
    public static Rectangle GetRichTextRectangle(IGraphicsContainer gc, Rectangle bounds, PresentableItemBlock item, RenderParams renderParams, ITheming theming) =>
      Rectangle.FromLTRB(bounds.Left + ImagesWidth(item), bounds.Top, bounds.Right, bounds.Bottom);

    /// <summary>The image under the point, else the text there; null elsewhere.</summary>
    public static object HitTest(IGraphicsContainer gc, Point point, Rectangle bounds, PresentableItemBlock item, RenderParams renderParams, ITheming theming, out Rectangle hitRect)
    {
      for (var i = 0; i < item.Images.Count; i++)
      {
        hitRect = new Rectangle(bounds.Left + i * (IconSize + 2), bounds.Top, IconSize, IconSize);
        if (hitRect.Contains(point))
          return item.Images[i];
      }
      hitRect = GetTextBounds(gc, bounds, item, renderParams, theming);
      if (hitRect.Contains(point))
        return item.RichText;
      hitRect = Rectangle.Empty;
      return null;
    }

    private static int ImagesWidth(PresentableItemBlock item) => item.Images.Count * (IconSize + 2);
  }
}
