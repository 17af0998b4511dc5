// Stand-in for the product's icons of code symbols and files; only named here.
namespace JetBrains.MelbeTra.Psi.Resources
{
  public static class PsiSymbolsThemedIcons
  {
    public sealed class CppSource
    {
    }
  }
}
