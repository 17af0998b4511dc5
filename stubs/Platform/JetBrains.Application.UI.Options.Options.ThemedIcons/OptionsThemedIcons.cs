// Stand-in for the platform's icons of the options (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Options.Options.ThemedIcons
{
  public static class OptionsThemedIcons
  {
    public sealed class Options
    {
      public static IconId Id { get; } = new IconId(nameof(Options));
    }

    public sealed class ResetLayer
    {
      public static IconId Id { get; } = new IconId(nameof(ResetLayer));
    }

    public sealed class ConnectionSettings
    {
      public static IconId Id { get; } = new IconId(nameof(ConnectionSettings));
    }
  }
}
