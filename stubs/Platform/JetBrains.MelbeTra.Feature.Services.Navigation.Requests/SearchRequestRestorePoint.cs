// Stand-in for the product's restore point of search results: it makes their descriptor again, for the request (none
// when the results have none), under their title.
using System;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Requests
{
  public class SearchRequestRestorePoint
  {
    private readonly Func<SearchRequest, OccurrenceBrowserDescriptor> myRestore;
    private readonly SearchRequest myRequest;

    public SearchRequestRestorePoint(Func<SearchRequest, OccurrenceBrowserDescriptor> restore, SearchRequest request, string title)
    {
      myRestore = restore;
      myRequest = request;
      Title = title;
    }

    public string Title { get; }

    public OccurrenceBrowserDescriptor Restore() => myRestore(myRequest);
  }
}
