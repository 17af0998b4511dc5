// Stand-in for the platform's styles of WPF windows: whether a window offers to be maximized or minimized.
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public static class WindowStyles
  {
    public static void SetCanMaximize(this Window window, bool canMaximize)
    {
      if (!canMaximize && (window.ResizeMode == ResizeMode.CanResize || window.ResizeMode == ResizeMode.CanResizeWithGrip))
        window.ResizeMode = ResizeMode.CanMinimize;
    }

    public static void SetCanMinimize(this Window window, bool canMinimize)
    {
      if (!canMinimize && window.ResizeMode == ResizeMode.CanMinimize)
        window.ResizeMode = ResizeMode.NoResize;
    }
  }
}
