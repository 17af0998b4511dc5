// Stand-in for the platform's id of a tool window.

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowId
  {
  }
}
