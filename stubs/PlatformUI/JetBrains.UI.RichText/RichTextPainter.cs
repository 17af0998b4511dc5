// Stand-in for the platform's painting of rich text with GDI+: its parts one after another on one line, each in its
// style's colour and font style over the params' font (the control's default where the params have none).
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.RichText
{
  public static class RichTextPainter
  {
    private const TextFormatFlags Flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;

    public static Size GetSize(RichText text, IGraphicsContainer gc, RenderParams renderParams)
    {
      var font = renderParams.Font ?? SystemFonts.DefaultFont;
      var size = new Size(0, font.Height);
      var texts = text.PartTexts;
      var styles = text.PartStyles;
      for (var i = 0; i < texts.Count; i++)
        using (var partFont = PartFont(font, styles[i]))
        {
          var partSize = TextRenderer.MeasureText(gc.Graphics, texts[i], partFont, new Size(int.MaxValue, int.MaxValue), Flags);
          size = new Size(size.Width + partSize.Width, System.Math.Max(size.Height, partSize.Height));
        }
      return size;
    }

    public static void Draw(RichText text, IGraphicsContainer gc, Rectangle bounds, RenderParams renderParams)
    {
      var font = renderParams.Font ?? SystemFonts.DefaultFont;
      var x = bounds.Left;
      var texts = text.PartTexts;
      var styles = text.PartStyles;
      for (var i = 0; i < texts.Count && x < bounds.Right; i++)
        using (var partFont = PartFont(font, styles[i]))
        {
          var color = !renderParams.OverrideForegroundColor.IsEmpty ? renderParams.OverrideForegroundColor
            : styles[i] != null && !styles[i].ForegroundColor.IsEmpty ? styles[i].ForegroundColor : SystemColors.ControlText;
          TextRenderer.DrawText(gc.Graphics, texts[i], partFont, new Rectangle(x, bounds.Top, bounds.Right - x, bounds.Height), color, Flags);
          x += TextRenderer.MeasureText(gc.Graphics, texts[i], partFont, bounds.Size, Flags).Width;
        }
    }

    private static Font PartFont(Font font, TextStyle style) =>
      new Font(font, style == null ? FontStyle.Regular : (FontStyle) (int) style.FontStyle);
  }
}
