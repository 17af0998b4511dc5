// Stand-in for the platform's a window framed in the docking area of the standalone shell (UI of the host, not rebuilt; only named here).
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class FramedWindowBase
  {
  }
}
