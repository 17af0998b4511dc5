// Stand-in for the platform's helpers of WPF controls: whether an element is shown in a dialog (a window other than the
// application's main one).
using System.Windows;

namespace JetBrains.Platform.UIInteractive.Ide.Controls.Utils
{
  public static class ControlUtils
  {
    public static bool IsInDialog(DependencyObject element) =>
      Window.GetWindow(element) is Window window && window != System.Windows.Application.Current?.MainWindow;
  }
}
