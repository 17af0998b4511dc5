// Stand-in for the platform's Win32 extended window styles (WS_EX_*), those that are used.
namespace JetBrains.Interop.WinApi
{
  public enum ExtendedWindowStyles : uint
  {
    WS_EX_TRANSPARENT = 0x00000020,
    WS_EX_TOOLWINDOW = 0x00000080,
    WS_EX_LAYERED = 0x00080000
  }
}
