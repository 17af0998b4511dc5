// Stand-in for the platform's icons of the options pages of the Visual Studio integration.
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Resources.Icons
{
  public sealed class VsOptionPagesThemedIcons
  {
    public sealed class Keyboard
    {
      public static IconId Id { get; } = new IconId(nameof(Keyboard));
    }

    public sealed class VsShortcutOptionsPage
    {
      public static IconId Id { get; } = new IconId(nameof(VsShortcutOptionsPage));
    }
  }
}
