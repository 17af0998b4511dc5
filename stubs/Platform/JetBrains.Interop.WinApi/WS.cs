// Stand-in for the platform's Win32 window styles under their short names (WS_*), those that are used.
namespace JetBrains.Interop.WinApi
{
  public enum WS : uint
  {
    POPUP = 0x80000000
  }
}
