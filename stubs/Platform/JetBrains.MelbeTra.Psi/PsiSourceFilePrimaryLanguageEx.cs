// Stand-in for the language engine's primary language of a source file (the first of its languages), and its name.
using System.Linq;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFilePrimaryLanguageEx
  {
    extension(IPsiSourceFile sourceFile)
    {
      public PsiLanguageType PrimaryPsiLanguage => sourceFile.GetLanguages().FirstOrDefault();

      public string Name => sourceFile.DisplayName;
    }
  }
}
