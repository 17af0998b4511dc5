// Stand-in for WPF's interop of a window with Win32 (Mono has no WPF), for the tests' output only: the handle of the
// window's owner is kept.
namespace System.Windows.Interop
{
  public sealed class WindowInteropHelper
  {
    public WindowInteropHelper(Window window)
    {
    }

    public IntPtr Owner { get; set; }
  }
}
