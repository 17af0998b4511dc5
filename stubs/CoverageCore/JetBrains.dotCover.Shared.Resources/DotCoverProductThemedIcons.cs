// Stand-in for the coverage tool's product icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Shared.Resources
{
  public static class DotCoverProductThemedIcons
  {
    public sealed class DotCover
    {
      public static IconId Id { get; } = new IconId(nameof(DotCover));
    }
  }
}
