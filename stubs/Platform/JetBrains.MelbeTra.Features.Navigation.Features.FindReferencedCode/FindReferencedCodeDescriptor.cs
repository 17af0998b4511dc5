// Stand-in for the product's descriptor of the find results of a search of referenced code: the request and the
// occurrences found, which the find results window lists.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Features.Navigation.Features.FindReferencedCode
{
  public class FindReferencedCodeDescriptor
  {
    public FindReferencedCodeDescriptor(SearchSymbolReferencedCodeRequest request, ICollection<IOccurrence> results)
    {
      Request = request;
      Results = results;
    }

    public SearchSymbolReferencedCodeRequest Request { get; }

    public ICollection<IOccurrence> Results { get; }
  }
}
