// Stand-in for the platform's map of the maker's web addresses to their current places: with no entries, an address maps
// to itself.
namespace JetBrains.Application.Communication
{
  public class JetBrainsResourceMapping
  {
    public string MapUri(string uri) => uri;
  }
}
