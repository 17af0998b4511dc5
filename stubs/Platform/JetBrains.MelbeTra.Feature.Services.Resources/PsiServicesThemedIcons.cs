// Stand-in for the language engine's icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Feature.Services.Resources
{
  public static class PsiServicesThemedIcons
  {
    public sealed class Empty
    {
      public static IconId Id { get; } = new IconId(nameof(Empty));
    }
  }
}
