// Stand-in for the platform's a document window of the docking area (UI of the host, not rebuilt; only named here).
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class FramedDocumentWindow : FramedWindowBase
  {
    /// <summary>The tab's caption.</summary>
    public string Title { get; set; }

    public string ToolTip { get; set; }

    /// <summary>What the window shows.</summary>
    public object Content { get; set; }

    /// <summary>Makes it the active window of the docking area, which is the host's: nothing is shown here, the
    /// activation is only told.</summary>
    public void Activate(bool focus) => Activated.Fire();
  }
}
