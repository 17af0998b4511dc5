// Stand-in for the platform's painting of a block of rich text with GDI+: its lines one under the other.
using System.Drawing;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.RichText
{
  public static class RichTextBlockPainter
  {
    public static Size GetSize(RichTextBlock block, IGraphicsContainer gc, RenderParams renderParams)
    {
      var size = Size.Empty;
      foreach (var line in block.Lines)
      {
        var lineSize = RichTextPainter.GetSize(line, gc, renderParams);
        size = new Size(System.Math.Max(size.Width, lineSize.Width), size.Height + lineSize.Height);
      }
      return size;
    }

    public static void Draw(RichTextBlock block, IGraphicsContainer gc, Rectangle bounds, RenderParams renderParams)
    {
      var y = bounds.Top;
      foreach (var line in block.Lines)
      {
        var height = RichTextPainter.GetSize(line, gc, renderParams).Height;
        RichTextPainter.Draw(line, gc, new Rectangle(bounds.Left, y, bounds.Width, height), renderParams);
        y += height;
      }
    }
  }
}
