// Stand-in for the platform's kernel32 interop: the calls that tell a 32-bit process under WOW64 (Windows only).
using System;
using System.Runtime.InteropServices;

namespace JetBrains.Interop.WinApi
{
  public static unsafe class Kernel32Dll
  {
    [DllImport("kernel32.dll")]
    public static extern void* GetCurrentProcess();

    [DllImport("kernel32.dll")]
    public static extern uint GetCurrentThreadId();

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern int IsWow64Process(void* hProcess, out int wow64Process);

    public static class Helpers
    {
      /// <summary>True when the process is a 32-bit process on 64-bit Windows.</summary>
      public static bool IsWow64Process(void* hProcess) => Kernel32Dll.IsWow64Process(hProcess, out var wow64) != 0 && wow64 != 0;
    }
  }
}
