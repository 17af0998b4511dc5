// Stand-in for the product's icons of code symbols and files; only named here.
namespace JetBrains.MelbeTra.Psi.Resources
{
  public static class PsiSymbolsThemedIcons
  {
    public sealed class CppSource
    {
    }

    public sealed class Method
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(Method));
    }
  }
}
