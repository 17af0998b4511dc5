// Stand-in for the platform's help of a WPF window: the help button in its caption (through the window's Win32 extended
// style, once it has a handle) and the handlers of the help asked for, with the button or F1 (the Help command).
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace JetBrains.UI.Extensions
{
  public static class WindowHelpEx
  {
    private const int GWL_EXSTYLE = -20;
    private const int WS_EX_CONTEXTHELP = 0x400;

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int GetWindowLong(IntPtr hwnd, int index);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

    public static void SetHasHelpButton(this Window window, bool hasHelpButton)
    {
      void Apply()
      {
        var hwnd = new WindowInteropHelper(window).Handle;
        var style = GetWindowLong(hwnd, GWL_EXSTYLE);
        SetWindowLong(hwnd, GWL_EXSTYLE, hasHelpButton ? style | WS_EX_CONTEXTHELP : style & ~WS_EX_CONTEXTHELP);
      }

      if (new WindowInteropHelper(window).Handle != IntPtr.Zero)
        Apply();
      else
        window.SourceInitialized += (_, __) => Apply();
    }

    public static void AddHelpRequestedHandler(this Window window, EventHandler handler) =>
      window.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (sender, _) => handler(sender, EventArgs.Empty)));
  }
}
