// Stand-in for the platform's user32 interop: the window calls that are used (Windows only).
using System.Runtime.InteropServices;

namespace JetBrains.Interop.WinApi
{
  public static unsafe class User32Dll
  {
    [DllImport("user32.dll", SetLastError = true)]
    public static extern int SetWindowPos(void* hWnd, void* hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

    /// <summary>LWA_ALPHA: the window is drawn with the given opacity.</summary>
    public const uint LWA_ALPHA = 0x2;

    [DllImport("user32.dll", SetLastError = true)]
    public static extern int SetLayeredWindowAttributes(void* hWnd, uint crKey, byte bAlpha, uint dwFlags);

    [DllImport("user32.dll")]
    public static extern int InvalidateRect(void* hWnd, void* lpRect, int bErase);
  }
}
