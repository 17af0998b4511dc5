// Stand-in for the platform's helper that freezes a WPF object (a brush) so it may be shared between threads.
using System.Windows;

namespace JetBrains.Util.NetFX.Interop
{
  public static class FreezableEx
  {
    public static T Freezed<T>(this T freezable) where T : Freezable
    {
      if (freezable.CanFreeze)
        freezable.Freeze();
      return freezable;
    }
  }
}
