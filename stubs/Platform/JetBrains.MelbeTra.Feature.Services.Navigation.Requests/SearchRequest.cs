// Stand-in for the product's request of a search whose results a browser shows.
namespace JetBrains.MelbeTra.Feature.Services.Navigation.Requests
{
  public class SearchRequest
  {
    public SearchRequest(string title)
    {
      Title = title;
    }

    public string Title { get; }
  }
}
