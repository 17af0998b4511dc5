// Stand-in for the language engine's registry of the languages it knows (an engine, not rebuilt): the languages added
// to it.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.Psi
{
  public class Languages
  {
    private readonly List<PsiLanguageType> myAll = new List<PsiLanguageType>();

    public static Languages Instance { get; } = new Languages();

    public IEnumerable<PsiLanguageType> All => myAll;

    public void Add(PsiLanguageType language) => myAll.Add(language);
  }
}
