// Stand-in for the platform's styles of WPF windows: whether a window offers to be maximized or minimized, shows an icon
// or a close button (the last two through the window's Win32 styles, once it has a handle), and its help handler.
using System.Windows;

namespace JetBrains.UI.Extensions
{
  public static class WindowStyles
  {
    public static void SetCanMaximize(this Window window, bool canMaximize)
    {
      if (!canMaximize && (window.ResizeMode == ResizeMode.CanResize || window.ResizeMode == ResizeMode.CanResizeWithGrip))
        window.ResizeMode = ResizeMode.CanMinimize;
    }

    public static void SetCanMinimize(this Window window, bool canMinimize)
    {
      if (!canMinimize && window.ResizeMode == ResizeMode.CanMinimize)
        window.ResizeMode = ResizeMode.NoResize;
    }

    /// <summary>The window shows a help button in its caption, as <see cref="WindowHelpEx"/> sets it.</summary>
    public static void SetHasHelpButton(Window window, bool hasHelpButton) => WindowHelpEx.SetHasHelpButton(window, hasHelpButton);

    /// <summary>The handler runs when the user asks the window for help (its help button or F1).</summary>
    public static void AddHelpRequestedHandler(Window window, RoutedEventHandler handler) =>
      WindowHelpEx.AddHelpRequestedHandler(window, (sender, args) => handler(sender, new RoutedEventArgs()));

    private const int GWL_STYLE = -16;
    private const int GWL_EXSTYLE = -20;
    private const int WS_SYSMENU = 0x80000;
    private const int WS_EX_DLGMODALFRAME = 0x1;

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int GetWindowLong(System.IntPtr hwnd, int index);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int SetWindowLong(System.IntPtr hwnd, int index, int value);

    /// <summary>The window shows no icon in its caption.</summary>
    public static void HideIcon(this Window window) => WhenHandled(window, hwnd =>
      SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME));

    /// <summary>The window has no close button (nor system menu) in its caption.</summary>
    public static void DisableCloseButton(this Window window) => WhenHandled(window, hwnd =>
      SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU));

    private static void WhenHandled(Window window, System.Action<System.IntPtr> action) =>
      window.SourceInitialized += (sender, args) => action(new System.Windows.Interop.WindowInteropHelper(window).Handle);
  }
}
