// Stand-in for the platform's Win32 flags of SetWindowPos (SWP_*), those that are used.
using System;

namespace JetBrains.Interop.WinApi
{
  [Flags]
  public enum WindowPosFlags : uint
  {
    SWP_NOSIZE = 0x0001,
    SWP_NOMOVE = 0x0002,
    SWP_NOREDRAW = 0x0008,
    SWP_NOACTIVATE = 0x0010,
    SWP_FRAMECHANGED = 0x0020,
    SWP_SHOWWINDOW = 0x0040,
    SWP_HIDEWINDOW = 0x0080,
    SWP_NOOWNERZORDER = 0x0200
  }
}
