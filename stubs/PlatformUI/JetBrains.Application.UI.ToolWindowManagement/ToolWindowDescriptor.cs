// Stand-in for the platform's the description of a tool window (UI of the host, not rebuilt; only named here).
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowDescriptor
  {
  }
}
