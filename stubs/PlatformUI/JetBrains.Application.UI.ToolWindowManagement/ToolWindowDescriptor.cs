// Stand-in for the platform's the description of a tool window (UI of the host, not rebuilt; only named here).
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public class ToolWindowDescriptor
  {
    public ToolWindowDescriptor()
    {
    }

    /// <summary>A descriptor of the application's host.</summary>
    public ToolWindowDescriptor(IApplicationHost host)
    {
    }

    /// <summary>A descriptor of the application's host, with the host's branding.</summary>
    public ToolWindowDescriptor(IApplicationHost host, JetBrains.Application.BuildScript.Application.IWindowBranding branding)
    {
    }
  }
}
