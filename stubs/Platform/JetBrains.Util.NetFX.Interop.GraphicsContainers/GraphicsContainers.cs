// Stand-in for the platform's GDI+ surfaces of a control or a graphics.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace JetBrains.Util.NetFX.Interop.GraphicsContainers
{
  public static class GraphicsContainers
  {
    public static IGraphicsContainer FromControl(Control control) => new Container(control.CreateGraphics(), true);

    public static IGraphicsContainer FromGraphicsOrControl(Graphics graphics, Control control) =>
      graphics != null ? new Container(graphics, false) : FromControl(control);

    /// <summary>A surface of the graphics, not disposed with it; the resolution is the graphics' own.</summary>
    public static IGraphicsContainer FromGraphics(Graphics graphics, JetBrains.Util.Interop.DpiResolution dpi) => new Container(graphics, false);

    public static void SetHighQuality(Graphics graphics)
    {
      graphics.SmoothingMode = SmoothingMode.HighQuality;
      graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
    }

    private sealed class Container : IGraphicsContainer
    {
      private readonly bool myOwns;

      public Container(Graphics graphics, bool owns)
      {
        Graphics = graphics;
        myOwns = owns;
      }

      public Graphics Graphics { get; }

      public void Dispose()
      {
        if (myOwns)
          Graphics.Dispose();
      }
    }
  }
}
