// Stand-in for the platform's holder of a GDI+ surface to measure and draw on.
using System;
using System.Drawing;

namespace JetBrains.Util.NetFX.Interop.GraphicsContainers
{
  public interface IGraphicsContainer : IDisposable
  {
    Graphics Graphics { get; }
  }
}
