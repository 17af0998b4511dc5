// Stand-in for the platform's control whose size its owner lays out: the size it wants within a limit, the layout it
// was given, and its request to be laid out again.
using System.Drawing;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.Application.UI.Controls
{
  public interface IConstrainableControl
  {
    /// <summary>Fired when it wants to be laid out again.</summary>
    ISimpleSignal WantsResize { get; }

    bool AutoActivate { get; set; }

    void SetLayout(LayoutResult layout);

    Size GetDesiredSize(IGraphicsContainer container, Size limit);
  }
}
