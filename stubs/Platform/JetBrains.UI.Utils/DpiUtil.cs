// Stand-in for the platform's screen resolution factors: the screen's dots per inch against the 96 that layouts are
// written for.
using System;
using System.Drawing;

namespace JetBrains.UI.Utils
{
  public static class DpiUtil
  {
    public static float DpiVerticalFactor
    {
      get
      {
        using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
          return graphics.DpiY / 96f;
      }
    }
  }
}
