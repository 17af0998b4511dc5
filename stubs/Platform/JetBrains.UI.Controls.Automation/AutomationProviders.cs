// Stand-in for the IDE's providers of UI Automation for its controls (Windows' accessibility; the IDE's, not rebuilt):
// there is nothing to register here.
namespace JetBrains.UI.Controls.Automation
{
  public static class AutomationProviders
  {
    public static void Initialize()
    {
    }
  }
}
