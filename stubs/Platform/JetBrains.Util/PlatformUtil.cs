// Stand-in for the platform's helpers about the operating system the program runs on.
using System;

namespace JetBrains.Util
{
  public static class PlatformUtil
  {
    public static bool IsRunningUnderWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;
      /// <summary>True when the process runs on Mono.</summary>
    public static bool IsRunningOnMono => Type.GetType("Mono.Runtime") != null;
    public enum Platform
    {
      Windows,
      Linux,
      MacOsX
    }

    /// <summary>The operating system the process runs on.</summary>
    public static Platform RuntimePlatform =>
      IsRunningUnderWindows ? Platform.Windows : System.IO.Directory.Exists("/System/Library/CoreServices") ? Platform.MacOsX : Platform.Linux;

    /// <summary>Sets the file's Unix mode bits (nothing on Windows).</summary>
    public static void ChMod(FileSystemPath path, JetBrains.Interop.Unix.UnixFileModes modes)
    {
      if (IsRunningUnderWindows)
        return;
      using (var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("chmod", System.Convert.ToString((uint) modes, 8) + " " + CommandLineUtil.QuoteIfNeeded(path.FullPath)) {UseShellExecute = false}))
        process.WaitForExit();
    }
}
}
