// Stand-in for the platform's user32 interop: the window calls that are used (Windows only).
using System.Runtime.InteropServices;

namespace JetBrains.Interop.WinApi
{
  public static unsafe class User32Dll
  {
    /// <summary>The state of a virtual key: negative while it is down.</summary>
    [DllImport("user32.dll")]
    public static extern short GetKeyState(int nVirtKey);

    [DllImport("user32.dll")]
    public static extern int SetWindowRgn(void* hWnd, void* hRgn, int bRedraw);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern int SetWindowPos(void* hWnd, void* hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

    /// <summary>LWA_ALPHA: the window is drawn with the given opacity.</summary>
    public const uint LWA_ALPHA = 0x2;

    [DllImport("user32.dll", SetLastError = true)]
    public static extern int SetLayeredWindowAttributes(void* hWnd, uint crKey, byte bAlpha, uint dwFlags);

    [DllImport("user32.dll")]
    public static extern int InvalidateRect(void* hWnd, void* lpRect, int bErase);

    /// <summary>The window of this thread that has the keyboard focus; null when none has.</summary>
    [DllImport("user32.dll")]
    public static extern void* GetFocus();

    [DllImport("user32.dll", SetLastError = true)]
    public static extern void* SetWindowsHookExW(int idHook, Functions.HOOKPROC lpfn, void* hmod, uint dwThreadId);

    [DllImport("user32.dll", SetLastError = true)]
    public static extern int UnhookWindowsHookEx(void* hhk);

    [DllImport("user32.dll")]
    public static extern nint CallNextHookEx(void* hhk, int nCode, nint wParam, nint lParam);

    [DllImport("user32.dll")]
    public static extern nint SendMessageW(void* hWnd, uint msg, nint wParam, nint lParam);

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetClassNameW(nint hWnd, char* lpClassName, int nMaxCount);

    public static class Helpers
    {
      /// <summary>The name of the window's class; empty when it can't be read.</summary>
      public static string GetWindowClassName(nint hWnd)
      {
        var buffer = stackalloc char[257];
        var length = GetClassNameW(hWnd, buffer, 257);
        return length > 0 ? new string(buffer, 0, length) : "";
      }

      /// <summary>The calling thread's DPI hosting behaviour; null where Windows has none (before Windows 10 1803, or
      /// off Windows).</summary>
      public static Declarations.Constants.DPI_HOSTING_BEHAVIOR? GetThreadDpiHostingBehavior()
      {
        try
        {
          return GetThreadDpiHostingBehaviorNative();
        }
        catch (System.Exception exception) when (exception is System.EntryPointNotFoundException || exception is System.DllNotFoundException)
        {
          return null;
        }
      }

      /// <summary>The calling thread's DPI awareness context; none where Windows has none.</summary>
      public static nint GetThreadDpiAwarenessContext()
      {
        try
        {
          return GetThreadDpiAwarenessContextNative();
        }
        catch (System.Exception exception) when (exception is System.EntryPointNotFoundException || exception is System.DllNotFoundException)
        {
          return 0;
        }
      }

      /// <summary>The awareness of a DPI awareness context; invalid for none.</summary>
      public static Declarations.Constants.DPI_AWARENESS GetAwarenessFromDpiAwarenessContext(nint context)
      {
        if (context == 0)
          return Declarations.Constants.DPI_AWARENESS.DPI_AWARENESS_INVALID;
        try
        {
          return GetAwarenessFromDpiAwarenessContextNative(context);
        }
        catch (System.Exception exception) when (exception is System.EntryPointNotFoundException || exception is System.DllNotFoundException)
        {
          return Declarations.Constants.DPI_AWARENESS.DPI_AWARENESS_INVALID;
        }
      }
    }

    [DllImport("user32.dll", EntryPoint = "GetThreadDpiHostingBehavior")]
    private static extern Declarations.Constants.DPI_HOSTING_BEHAVIOR GetThreadDpiHostingBehaviorNative();

    [DllImport("user32.dll", EntryPoint = "GetThreadDpiAwarenessContext")]
    private static extern nint GetThreadDpiAwarenessContextNative();

    [DllImport("user32.dll", EntryPoint = "GetAwarenessFromDpiAwarenessContext")]
    private static extern Declarations.Constants.DPI_AWARENESS GetAwarenessFromDpiAwarenessContextNative(nint context);

    [DllImport("user32.dll")]
    public static extern int SystemParametersInfoW(Constants.SPI uiAction, uint uiParam, void* pvParam, uint fWinIni);
  }
}
