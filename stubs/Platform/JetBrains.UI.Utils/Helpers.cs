// Stand-in for the platform's painting helpers: a paint done first into a buffer, then copied to the surface at once, so
// the control does not flicker.
using System;
using System.Drawing;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.UI.Utils
{
  public static class Helpers
  {
    /// <summary>Paints the rectangle through the buffer's graphics, high-quality when asked.</summary>
    public static void RenderBuffered(IGraphicsContainer gc, Rectangle rectangle, Action<Graphics> paint, bool highQuality)
    {
      using (var buffer = BufferedGraphicsManager.Current.Allocate(gc.Graphics, rectangle))
      {
        if (highQuality)
          GraphicsContainers.SetHighQuality(buffer.Graphics);
        paint(buffer.Graphics);
        buffer.Render(gc.Graphics);
      }
    }
  }
}
