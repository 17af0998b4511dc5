// Stand-in for the platform's helpers about the operating system the program runs on.
using System;

namespace JetBrains.Util
{
  public static class PlatformUtil
  {
    public static bool IsRunningUnderWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;
      /// <summary>True when the process runs on Mono.</summary>
    public static bool IsRunningOnMono => Type.GetType("Mono.Runtime") != null;
}
}
