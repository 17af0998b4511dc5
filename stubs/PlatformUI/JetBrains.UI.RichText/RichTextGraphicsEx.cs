// Stand-in for the platform's older painting of rich text and its blocks on a GDI+ graphics, called on the text: as
// RichTextPainter's and RichTextBlockPainter's.
using System.Drawing;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.RichText
{
  public static class RichTextGraphicsEx
  {
    public static Size GetSize(this RichText text, Graphics graphics, RenderParams renderParams)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return RichTextPainter.GetSize(text, gc, renderParams);
    }

    public static Size GetSize(this RichTextBlock block, Graphics graphics, RenderParams renderParams)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        return RichTextBlockPainter.GetSize(block, gc, renderParams);
    }

    public static void Draw(this RichTextBlock block, Graphics graphics, Rectangle bounds, RenderParams renderParams)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        RichTextBlockPainter.Draw(block, gc, bounds, renderParams);
    }

    public static void Draw(this RichText text, Graphics graphics, Rectangle bounds, RenderParams renderParams)
    {
      using (var gc = GraphicsContainers.FromGraphicsOrControl(graphics, null))
        RichTextPainter.Draw(text, gc, bounds, renderParams);
    }
  }
}
