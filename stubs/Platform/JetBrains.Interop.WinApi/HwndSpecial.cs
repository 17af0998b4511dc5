// Stand-in for the platform's special window handles of Win32's z-order calls, those that are used.
namespace JetBrains.Interop.WinApi
{
  public static unsafe class HwndSpecial
  {
    public static readonly void* HWND_TOP = (void*) 0;
  }
}
