// Stand-in for the platform's helpers of the IDE's main window: its frame and active window, or none.
using System.Windows.Forms;

namespace JetBrains.Application.StdApplicationUI
{
  public static class MainWindowEx
  {
    public static IWin32Window TryGetPrimaryWindow(this IMainWindow window) => window?.GetPrimaryWindow();

    /// <summary>The window that has the focus: the frame here.</summary>
    public static IWin32Window TryGetActiveWindow(this IMainWindow window) => window?.GetPrimaryWindow();

    /// <summary>As TryGetActiveWindow, for a main window that is there.</summary>
    public static IWin32Window GetActiveWindow(this IMainWindow window) => window.GetPrimaryWindow();

    extension(IMainWindow window)
    {
      /// <summary>The window that has the focus: the frame here.</summary>
      public JetBrains.DataFlow.IProperty<IWin32Window> ActiveWindow =>
        new JetBrains.DataFlow.Property<IWin32Window>("MainWindow.ActiveWindow", window.GetPrimaryWindow());
    }
  }
}
