// Stand-in for the platform's a document window of the docking area (UI of the host, not rebuilt; only named here).
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class FramedDocumentWindow : FramedWindowBase
  {
  }
}
