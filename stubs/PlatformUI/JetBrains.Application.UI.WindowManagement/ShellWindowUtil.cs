// Stand-in for the platform's showing of a WPF dialog over a window of the IDE: the owner is set from its handle, and
// the dialog is shown modally.
using System.Windows;
using System.Windows.Interop;

namespace JetBrains.Application.UI.WindowManagement
{
  public static class ShellWindowUtil
  {
    /// <summary>What the dialog answered: true when accepted, false or null otherwise.</summary>
    public static bool? ShowDialog(this Window window, System.Windows.Forms.IWin32Window owner)
    {
      if (owner != null)
        new WindowInteropHelper(window).Owner = owner.Handle;
      return window.ShowDialog();
    }
  }
}
