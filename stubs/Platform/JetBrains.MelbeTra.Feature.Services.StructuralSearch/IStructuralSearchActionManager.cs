// Stand-in for the structural search engine's contract of the UI that its actions run (the engine is not rebuilt): the
// search and its change, a highlighting pattern's edit, a pattern's index in the settings, a search run, and whether
// there is a structural search for a language.
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.StructuralSearch
{
  public interface IStructuralSearchActionManager
  {
    void SearchAction(IDataContext context);

    void EditSearchAction(IDataContext context);

    void EditCustomPattern(CustomPattern pattern);

    GuidIndex GetGuidIndex(ICustomPattern pattern);

    void DoSearch(ISolution solution, SearchDomainFactory searchDomainFactory, ISearchDomain searchDomain, IStructuralSearchPattern pattern);

    bool IsAvailableFor(PsiLanguageType language);
  }
}
