// Stand-in for the structural search's icons of placeholders; only named here.
using JetBrains.UI.Icons;

namespace JetBrains.MelbeTra.Features.StructuralSearch.Resources
{
  public static class StructuralSearchThemedIcons
  {
    public sealed class Expression
    {
      public static IconId Id { get; } = new IconId(nameof(Expression));
    }

    public sealed class Argument
    {
      public static IconId Id { get; } = new IconId(nameof(Argument));
    }

    public sealed class Identifier
    {
      public static IconId Id { get; } = new IconId(nameof(Identifier));
    }

    public sealed class Statement
    {
      public static IconId Id { get; } = new IconId(nameof(Statement));
    }
  }
}
