// Stand-in for the platform's control drawn by its owner (no window of its own): its size (as a control laid out by its
// owner), bounds and painting.
using System.Drawing;
using JetBrains.DataFlow;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.Application.UI.Controls
{
  public interface IWindowlessControl : IConstrainableControl
  {
    /// <summary>Fired when it must be painted again.</summary>
    ISimpleSignal GottenDirty { get; }

    Rectangle Bounds { get; }

    void SetBounds(IGraphicsContainer container, Rectangle bounds);

    void Paint(IGraphicsContainer container);
  }
}
