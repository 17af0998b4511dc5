// Stand-in for the platform's special icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Icons.Special.ThemedIcons
{
  public static class SpecialThemedIcons
  {
    public sealed class InvalidIcon
    {
      public static IconId Id { get; } = new IconId(nameof(InvalidIcon));
    }

    public sealed class Placeholder
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Placeholder));
    }
  }
}
