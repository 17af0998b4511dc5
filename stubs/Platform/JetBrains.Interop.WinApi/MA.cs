// Stand-in for the platform's Win32 answers to WM_MOUSEACTIVATE (MA_*), those that are used.
namespace JetBrains.Interop.WinApi
{
  public enum MA
  {
    NOACTIVATE = 3
  }
}
