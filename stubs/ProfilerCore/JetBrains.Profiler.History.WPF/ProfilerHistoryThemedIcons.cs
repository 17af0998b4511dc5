// Stand-in for the profiler history's compiled icons: the welcome screen's buttons, named only (no images here).
using JetBrains.UI.Icons;

namespace JetBrains.Profiler.History.WPF
{
  public static class ProfilerHistoryThemedIcons
  {
    public sealed class ButtonProfile
    {
      public static IconId Id { get; } = new IconId(nameof(ButtonProfile));
    }

    public sealed class ButtonSnapshot
    {
      public static IconId Id { get; } = new IconId(nameof(ButtonSnapshot));
    }
  }
}
