// Stand-in for the product's icons of the environment's options pages (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Resources
{
  public static class FeaturesEnvironmentOptionsThemedIcons
  {
    public sealed class ValueAnalysis
    {
      public static IconId Id { get; } = new IconId(nameof(ValueAnalysis));
    }
  }
}
