// Stand-in for Windows' messages to a window, those the parts name.
namespace JetBrains.Interop.WinApi
{
  public enum WindowsMessages : uint
  {
    WM_ERASEBKGND = 0x0014,
    WM_MOUSEACTIVATE = 0x0021
  }
}
