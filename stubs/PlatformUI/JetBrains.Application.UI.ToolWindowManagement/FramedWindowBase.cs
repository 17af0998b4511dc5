// Stand-in for the platform's a window framed in the docking area of the standalone shell (UI of the host, not rebuilt;
// only its frame, whose tab the user closes, and its activation are followed).
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class FramedWindowBase
  {
    /// <summary>The frame of the window's tab.</summary>
    public ToolWindowFrame Frame { get; } = new ToolWindowFrame();

    /// <summary>Fires each time the window is made the active one.</summary>
    public ISimpleSignal Activated { get; } = new SimpleSignal("FramedWindowBase.Activated");
  }
}
