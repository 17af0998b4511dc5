// Stand-in for the language engine's unknown language (an engine, not rebuilt): the language type's own Unknown.
namespace JetBrains.MelbeTra.Psi
{
  public static class UnknownLanguage
  {
    public static PsiLanguageType Instance => PsiLanguageType.Unknown;
  }
}
