// Stand-in for the language engine's tests of a language's kind.
namespace JetBrains.MelbeTra.Psi
{
  public static class PsiLanguageTypeEx
  {
    public static bool Is<TLanguage>(this PsiLanguageType language) where TLanguage : PsiLanguageType => language is TLanguage;
  }
}
