// Stand-in for the product's request of a search of declared elements' usages in one file, with the elements whose
// occurrences are highlighted.
using System.Collections.Generic;
using System.Linq;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Requests
{
  public class SearchSingleFileDeclaredElementRequest : SearchRequest
  {
    public SearchSingleFileDeclaredElementRequest(ICollection<DeclaredElementInstance> elements, ICollection<DeclaredElementInstance> elementsToHighlight,
      ISearchDomain domain) : base("Usages of " + string.Join(", ", elements.Select(element => element.Element.ShortName)))
    {
      Elements = elements;
      ElementsToHighlight = elementsToHighlight;
      Domain = domain;
    }

    public ICollection<DeclaredElementInstance> Elements { get; }

    public ICollection<DeclaredElementInstance> ElementsToHighlight { get; }

    public ISearchDomain Domain { get; }
  }
}
