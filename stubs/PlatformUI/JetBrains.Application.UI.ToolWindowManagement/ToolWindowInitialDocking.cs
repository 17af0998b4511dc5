// Stand-in for the platform's places where a tool window first docks.
namespace JetBrains.Application.UI.ToolWindowManagement
{
  public enum ToolWindowInitialDocking
  {
    NotSpecified,
    DockableInMainWindowInRestOfScreen,
    DockedInMainWindowAtRightToLeftCompletely,
    Bottom
  }
}
