// Stand-in for the platform's signatures of Windows' callbacks.
namespace JetBrains.Interop.WinApi
{
  public static class Functions
  {
    /// <summary>A hook procedure (SetWindowsHookEx): the hook code and its two parameters; its result goes back to
    /// Windows.</summary>
    public delegate nint HOOKPROC(int code, nint wParam, nint lParam);
  }
}
