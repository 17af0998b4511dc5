// Stand-in for the product's icons of its internal features (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Features.Internal.Resources
{
  public static class FeaturesInternalThemedIcons
  {
    public sealed class TypeBrowserToolWindow
    {
      public static IconId Id { get; } = new IconId(nameof(TypeBrowserToolWindow));
    }
  }
}
