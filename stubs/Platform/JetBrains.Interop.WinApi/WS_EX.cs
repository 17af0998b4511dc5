// Stand-in for the platform's Win32 extended window styles under their short names (WS_EX_*), those that are used.
namespace JetBrains.Interop.WinApi
{
  [System.Flags]
  public enum WS_EX : uint
  {
    NOPARENTNOTIFY = 0x00000004,
    TOOLWINDOW = 0x00000080,
    NOACTIVATE = 0x08000000
  }
}
