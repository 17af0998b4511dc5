// Stand-in for the product's icons of the feature services (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Resources
{
  public static class ServicesThemedIcons
  {
    public sealed class ScopeGlobal
    {
      public static IconId Id { get; } = new IconId(nameof(ScopeGlobal));
    }

    public sealed class ScrollUp
    {
      public static IconId Id { get; } = new IconId(nameof(ScrollUp));
    }

    public sealed class ScrollDown
    {
      public static IconId Id { get; } = new IconId(nameof(ScrollDown));
    }

    public sealed class RecursionInFeatures
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(RecursionInFeatures));
    }
  }
}
