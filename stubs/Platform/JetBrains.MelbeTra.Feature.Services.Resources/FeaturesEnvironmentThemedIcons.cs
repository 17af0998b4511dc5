// Stand-in for the product's icons of the environment's features (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Resources
{
  public static class FeaturesEnvironmentThemedIcons
  {
    public sealed class TypeLayoutAlt
    {
      public static IconId Id { get; } = new IconId(nameof(TypeLayoutAlt));
    }

    public sealed class MoveLiveTemplate
    {
      public static IconId Id { get; } = new IconId(nameof(MoveLiveTemplate));
    }
  }
}
