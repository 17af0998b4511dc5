// Stand-in for the structural search engine (not rebuilt): its part for each language that it has.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  [ShellComponent]
  public class StructuralSearchEngine
  {
    private readonly List<IStructuralSearchLanguageFactory> myFactories;

    public StructuralSearchEngine(IEnumerable<IStructuralSearchLanguageFactory> factories)
    {
      myFactories = factories.ToList();
    }

    /// <summary>Null when the engine has no part for the language.</summary>
    public IStructuralSearchLanguageFactory TryGetFactory(PsiLanguageType language) =>
      myFactories.FirstOrDefault(factory => Equals(factory.Language, language));

    public IStructuralSearchLanguageFactory GetFactory(PsiLanguageType language) =>
      TryGetFactory(language) ?? throw new InvalidOperationException("No structural search for " + language);

    public bool IsAvailableFor(PsiLanguageType language) => TryGetFactory(language) != null;
  }
}
