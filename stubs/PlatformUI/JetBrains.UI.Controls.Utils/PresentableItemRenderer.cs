// Stand-in for the platform's painting of a presented item with GDI+: its text parts one after another, each in its
// style's colour and font style over the params' font, underlined or struck out as the params' effect asks; the host's
// icons are not drawn here, so an image only keeps its room before the text (and nothing moves: an animated frame is the
// still one).
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.UI.RichText;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.Controls.Utils
{
  public static class PresentableItemRenderer
  {
    private const int IconSize = 16;
    private const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

    public static void Render(IGraphicsContainer gc, IPresentableItem item, Rectangle rectangle, RenderParams renderParams, ITheming theming)
    {
      var x = rectangle.Left + ImagesWidth(item);
      var texts = item.RichText.PartTexts;
      var styles = item.RichText.PartStyles;
      for (var i = 0; i < texts.Count; i++)
        using (var font = PartFont(renderParams, styles[i]))
        {
          var size = TextRenderer.MeasureText(gc.Graphics, texts[i], font, rectangle.Size, Flags);
          var color = !renderParams.OverrideForegroundColor.IsEmpty ? renderParams.OverrideForegroundColor
            : styles[i] != null && !styles[i].ForegroundColor.IsEmpty ? styles[i].ForegroundColor : SystemColors.ControlText;
          TextRenderer.DrawText(gc.Graphics, texts[i], font, new Rectangle(x, rectangle.Top, rectangle.Right - x, rectangle.Height), color, Flags);
          x += size.Width;
        }
    }

    public static Size Measure(IGraphicsContainer gc, IPresentableItem item, RenderParams renderParams, ITheming theming)
    {
      var width = ImagesWidth(item);
      var height = item.Images.Count > 0 ? IconSize : 0;
      var texts = item.RichText.PartTexts;
      var styles = item.RichText.PartStyles;
      for (var i = 0; i < texts.Count; i++)
        using (var font = PartFont(renderParams, styles[i]))
        {
          var size = TextRenderer.MeasureText(gc.Graphics, texts[i], font, new Size(int.MaxValue, int.MaxValue), Flags);
          width += size.Width;
          height = System.Math.Max(height, size.Height);
        }
      return new Size(width, height);
    }

    // The older painting on a GDI+ graphics, as on its surface.
    public static void Render(Graphics graphics, IPresentableItem item, Rectangle rectangle, RenderParams renderParams, ITheming theming)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        Render(gc, item, rectangle, renderParams, theming);
    }

    public static Size Measure(Graphics graphics, IPresentableItem item, RenderParams renderParams, ITheming theming)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return Measure(gc, item, renderParams, theming);
    }

    public static void RenderAnimatedFrame(Graphics graphics, IPresentableItem item, Rectangle rectangle, RenderParams renderParams, ITheming theming,
      double time)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        RenderAnimatedFrame(gc, item, rectangle, renderParams, theming, time);
    }

    public static Rectangle GetTextBounds(Graphics graphics, Rectangle bounds, IPresentableItem item, RenderParams renderParams, ITheming theming)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return GetTextBounds(gc, bounds, item, renderParams, theming);
    }

    /// <summary>Where the text is drawn: to the bounds' right edge when forced to the full width, else as wide as the text.</summary>
    public static Rectangle GetRichTextRectangle(Graphics graphics, Rectangle bounds, IPresentableItem item, RenderParams renderParams, ITheming theming,
      bool forceFullWidth)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return GetRichTextRectangle(gc, bounds, item, renderParams, theming, forceFullWidth);
    }

    public static object HitTest(Graphics graphics, Point point, Rectangle bounds, IPresentableItem item, RenderParams renderParams, ITheming theming,
      out Rectangle hitRect)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return HitTest(gc, point, bounds, item, renderParams, theming, out hitRect);
    }

    /// <summary>The room between an item's images and its text.</summary>
    public static readonly System.Windows.Size Gap = new System.Windows.Size(2, 0);

    public static void RenderAnimatedFrame(IGraphicsContainer gc, IPresentableItem item, Rectangle rectangle, RenderParams renderParams, ITheming theming,
      double time) => Render(gc, item, rectangle, renderParams, theming);

    /// <summary>The text's room in the bounds: after the images, as wide as the text.</summary>
    public static Rectangle GetTextBounds(IGraphicsContainer gc, Rectangle bounds, IPresentableItem item, RenderParams renderParams, ITheming theming) =>
      new Rectangle(bounds.Left + ImagesWidth(item), bounds.Top, Measure(gc, item, renderParams, theming).Width - ImagesWidth(item), bounds.Height);

    /// <summary>Where the text is drawn: after the images, to the bounds' right edge, or as wide as the text where the
    /// rectangle is not to be clipped to the bounds.</summary>
    public static Rectangle GetRichTextRectangle(IGraphicsContainer gc, Rectangle bounds, IPresentableItem item, RenderParams renderParams, ITheming theming,
      bool clipToBounds)
    {
      var text = GetTextBounds(gc, bounds, item, renderParams, theming);
      return clipToBounds ? Rectangle.FromLTRB(text.Left, bounds.Top, bounds.Right, bounds.Bottom) : text;
    }

    /// <summary>The image under the point, else the text there; null elsewhere.</summary>
    public static object HitTest(IGraphicsContainer gc, Point point, Rectangle bounds, IPresentableItem item, RenderParams renderParams, ITheming theming,
      out Rectangle hitRect)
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

    private static int ImagesWidth(IPresentableItem item) => item.Images.Count * (IconSize + 2);

    private static Font PartFont(RenderParams renderParams, TextStyle style)
    {
      var fontStyle = style == null ? FontStyle.Regular : (FontStyle) (int) style.FontStyle;
      if (renderParams.Effect == TextStyle.EffectStyle.Underline)
        fontStyle |= FontStyle.Underline;
      if (renderParams.Effect == TextStyle.EffectStyle.Strikeout)
        fontStyle |= FontStyle.Strikeout;
      return new Font(renderParams.Font ?? SystemFonts.DefaultFont, fontStyle);
    }
  }
}
