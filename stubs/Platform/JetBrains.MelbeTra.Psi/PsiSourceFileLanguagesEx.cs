// Stand-in for the language engine's languages of a source file (an engine, not rebuilt: no file is parsed here): the
// languages that its trees were built in, as the engine's stand-in is told them.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JetBrains.MelbeTra.Psi
{
  public static class PsiSourceFileLanguagesEx
  {
    private static readonly ConditionalWeakTable<IPsiSourceFile, List<PsiLanguageType>> ourLanguages = new ConditionalWeakTable<IPsiSourceFile, List<PsiLanguageType>>();

    public static IEnumerable<PsiLanguageType> GetLanguages(this IPsiSourceFile sourceFile) =>
      ourLanguages.TryGetValue(sourceFile, out var languages) ? languages : new List<PsiLanguageType>();

    public static void AddLanguage(this IPsiSourceFile sourceFile, PsiLanguageType language) =>
      ourLanguages.GetOrCreateValue(sourceFile).Add(language);
  }
}
