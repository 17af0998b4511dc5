// Stand-in for the product's icons of code symbols and files; only named here.
namespace JetBrains.MelbeTra.Psi.Resources
{
  /// <summary>
  /// Icon ids for symbol kinds, each made from its nested class's name; CppSource alone has no Id.
  /// </summary>
  public static class PsiSymbolsThemedIcons
  {
    public sealed class Constructor
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Constructor));
    }

    public sealed class CppSource
    {
    }

    public sealed class Method
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Method));
    }

    public sealed class Property
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Property));
    }

    public sealed class Field
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Field));
    }

    public sealed class Class
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Class));
    }

    public sealed class Variable
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Variable));
    }

    public sealed class Namespace
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Namespace));
    }
  }
}
