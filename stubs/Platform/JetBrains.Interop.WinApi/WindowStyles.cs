// Stand-in for the platform's Win32 window styles (WS_*), those that are used.
namespace JetBrains.Interop.WinApi
{
  public enum WindowStyles : uint
  {
    WS_POPUP = 0x80000000
  }
}
