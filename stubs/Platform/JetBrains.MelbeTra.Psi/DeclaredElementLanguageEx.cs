// Stand-in for the product's language facts of a declared element (the code model is an engine, not rebuilt): the
// elements here are of .NET code, whose names are compared case-sensitively, in no language the engine knows.
namespace JetBrains.MelbeTra.Psi
{
  public static class DeclaredElementLanguageEx
  {
    extension(IDeclaredElement element)
    {
      public bool CaseSensitiveName => true;

      public PsiLanguageType PresentationLanguage => PsiLanguageType.Unknown;
    }
  }
}
