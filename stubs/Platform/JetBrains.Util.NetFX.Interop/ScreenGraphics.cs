// Stand-in for the platform's graphics of the screen, to measure on and match colours to the display, for as long as
// the lifetime lasts.
using System;
using System.Drawing;
using JetBrains.Lifetimes;

namespace JetBrains.Util.NetFX.Interop
{
  public static class ScreenGraphics
  {
    public static Graphics CreateNewScreenGraphics(Lifetime lifetime)
    {
      var graphics = Graphics.FromHwnd(IntPtr.Zero);
      lifetime.OnTermination(graphics.Dispose);
      return graphics;
    }
  }
}
