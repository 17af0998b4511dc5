// Stand-in for the platform's helpers of the IDE's main window, called by their class name: the window that is active.
using JetBrains.Application.StdApplicationUI;

namespace JetBrains.Application.UI.Windows
{
  public static class IMainWindowEx
  {
    /// <summary>The window that has the focus; none when there is no main window.</summary>
    public static System.Windows.Forms.IWin32Window TryGetActiveWindow(IMainWindow window) => window.TryGetActiveWindow();
  }
}
