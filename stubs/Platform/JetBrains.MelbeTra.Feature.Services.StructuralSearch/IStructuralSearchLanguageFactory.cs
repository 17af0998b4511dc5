// Stand-in for the structural search engine's part for a language (the engine and its languages' matchers are not
// rebuilt): a pattern made from a range of code, the matches of a request, and the replace of matches.
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch.Finding;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public interface IStructuralSearchLanguageFactory
  {
    PsiLanguageType Language { get; }

    IStructuralSearchPattern CreatePattern(ISolution solution, DocumentRange range);

    IEnumerable<IStructuralMatchResult> FindMatches(StructuralSearchRequest request);

    void Replace(IEnumerable<IStructuralMatchResult> matches, IStructuralSearchPattern pattern);
  }
}
