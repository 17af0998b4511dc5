// Stand-in for the platform's opening of the system's file manager (Windows Explorer, not rebuilt) with an item
// selected: it is started on Windows; elsewhere there is none to start.
using System;
using System.Diagnostics;

namespace JetBrains.Util
{
  public static class WindowsExplorer
  {
    public static void SelectItem(FileSystemPath path)
    {
      if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        Process.Start("explorer.exe", "/select,\"" + path.FullPath + "\"");
    }
  }
}
