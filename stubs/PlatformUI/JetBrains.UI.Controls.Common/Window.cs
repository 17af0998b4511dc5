// Stand-in for the platform's WPF window, which shows modally over a window of the operating system given by its
// handle.
using System;
using System.Windows.Interop;

namespace JetBrains.UI.Controls.Common
{
  public class Window : System.Windows.Window
  {
    public bool? ShowDialog(IntPtr owner)
    {
      new WindowInteropHelper(this).Owner = owner;
      return ShowDialog();
    }
  }
}
