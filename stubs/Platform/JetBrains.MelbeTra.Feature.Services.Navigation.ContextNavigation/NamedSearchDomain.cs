// Stand-in for the product's search domain with the name the user sees for it.
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public class NamedSearchDomain
  {
    public NamedSearchDomain(string presentableName, ISearchDomain searchDomain)
    {
      PresentableName = presentableName;
      SearchDomain = searchDomain;
    }

    public string PresentableName { get; }

    public ISearchDomain SearchDomain { get; }

    /// <summary>The name with its shortcut marked as the IDE's UI models mark it (an underscore).</summary>
    public string PresentableNameWithBeControlAccelerators => PresentableName?.Replace('&', '_');
  }
}
