// Stand-in for the product's icons of its code features (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Resources.Resources.Icons
{
  public static class PsiFeaturesUnsortedThemedIcons
  {
    public sealed class AnalyzeReferences
    {
      public static IconId Id { get; } = new IconId(nameof(AnalyzeReferences));
    }

    public sealed class Navigate
    {
      public static IconId Id { get; } = new IconId(nameof(Navigate));
    }
  }
}
