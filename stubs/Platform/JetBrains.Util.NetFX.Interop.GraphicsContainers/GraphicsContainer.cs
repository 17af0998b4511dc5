// Stand-in for the platform's older GDI+ surfaces: one of the screen, disposed with the container.
using System;
using System.Drawing;

namespace JetBrains.Util.NetFX.Interop.GraphicsContainers
{
  public static class GraphicsContainer
  {
    public static IGraphicsContainer FromScreen() => new ScreenContainer(Graphics.FromHwnd(IntPtr.Zero));

    private sealed class ScreenContainer : IGraphicsContainer
    {
      public ScreenContainer(Graphics graphics)
      {
        Graphics = graphics;
      }

      public Graphics Graphics { get; }

      public void Dispose() => Graphics.Dispose();
    }
  }
}
