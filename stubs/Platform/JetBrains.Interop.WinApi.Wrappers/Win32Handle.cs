// Stand-in for the platform's handle of a window of the operating system.
using System;

namespace JetBrains.Interop.WinApi.Wrappers
{
  /// <summary>A handle as its value.</summary>
  public readonly struct Win32Handle
  {
    public Win32Handle(IntPtr handle)
    {
      Handle = handle;
    }

    public IntPtr Handle { get; }
  }
}
