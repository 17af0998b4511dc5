// Stand-in for the platform's bounds of a window on the screen: those of its WinForms control; empty for a window that
// is none.
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.Util
{
  public static class Win32WindowBoundsEx
  {
    public static Rectangle GetBounds(this IWin32Window window) =>
      Control.FromHandle(window.Handle) is Control control ? control.RectangleToScreen(control.ClientRectangle) : Rectangle.Empty;
  }
}
