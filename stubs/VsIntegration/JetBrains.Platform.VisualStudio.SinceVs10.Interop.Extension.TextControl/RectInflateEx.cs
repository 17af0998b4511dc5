// Stand-in for the IDE integration's growing of a WPF rectangle by a thickness on each side.
using System;
using System.Windows;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension.TextControl
{
  public static class RectInflateEx
  {
    public static Rect Inflate(this Rect rect, Thickness thickness) =>
      new Rect(rect.X - thickness.Left, rect.Y - thickness.Top, Math.Max(0, rect.Width + thickness.Left + thickness.Right),
        Math.Max(0, rect.Height + thickness.Top + thickness.Bottom));
  }
}
