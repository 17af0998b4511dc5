// Stand-in for the platform's showing of a WPF dialog over the IDE's active window: owned by the window, modal, its
// result handed back.
using System.Windows;
using System.Windows.Interop;
using JetBrains.Application.StdApplicationUI;

namespace JetBrains.UI.StdApplicationUI
{
  public static class MainWindowDialogsEx
  {
    public static bool? ShowDialogOverActiveWindow(this IMainWindow mainWindow, Window dialog)
    {
      var owner = mainWindow?.TryGetActiveWindow();
      if (owner != null)
        new WindowInteropHelper(dialog).Owner = owner.Handle;
      return dialog.ShowDialog();
    }
  }
}
