// Stand-in for the platform's window of the operating system seen through its handle.
using System;
using System.Windows.Forms;

namespace JetBrains.UI.CrossFramework
{
  /// <summary>A window of the operating system, by its handle.</summary>
  public sealed class Win32Window : IWin32Window
  {
    public Win32Window(IntPtr handle)
    {
      Handle = handle;
    }

    public IntPtr Handle { get; }
  }
}
