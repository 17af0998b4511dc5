// Stand-in for the platform's content of a tool window's frame: the view model of its control.
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowFrameContent
  {
    public IProperty<IAutomation> Control { get; } = new Property<IAutomation>("ToolWindowFrameContent.Control");
  }
}
