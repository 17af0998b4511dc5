// Stand-in for the product's descriptor of the find results of a usages search: the request and the occurrences found,
// which the find results window lists.
using System.Collections.Generic;
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors
{
  public class SearchUsagesDescriptor
  {
    public SearchUsagesDescriptor(SearchRequest request, ICollection<IOccurrence> results)
    {
      Request = request;
      Results = results;
    }

    public SearchRequest Request { get; }

    public ICollection<IOccurrence> Results { get; }
  }
}
