// Stand-in for the platform's frame of a tool window's tab: its content.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowFrame : JetBrains.Application.UI.WindowManagement.WindowFrame
  {
    public IProperty<ToolWindowFrameContent> Content { get; } = new Property<ToolWindowFrameContent>("ToolWindowFrame.Content");

    /// <summary>Fires when the user closes the window's tab.</summary>
    public ISimpleSignal Closed { get; } = new SimpleSignal("ToolWindowFrame.Closed");
  }
}
