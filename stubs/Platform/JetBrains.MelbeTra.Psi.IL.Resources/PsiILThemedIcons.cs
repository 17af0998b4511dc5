// Stand-in for the IL language's icons (the icons are not drawn here: each is its name).
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Psi.IL.Resources
{
  public static class PsiILThemedIcons
  {
    public sealed class Il
    {
      public static IconId Id { get; } = new IconId(nameof(Il));
    }
  }
}
