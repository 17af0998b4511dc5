// Stand-in for the IDE's parameters of a text search that the host's find dialog runs: the term, its scope, and
// whether it is a regular expression.
namespace JetBrains.IDE.TextSearch
{
  public sealed class TextSearchParameters
  {
    public TextSearchParameters(string searchTerm, TextSearchScope scope, bool useRegularExpression)
    {
      SearchTerm = searchTerm;
      Scope = scope;
      UseRegularExpression = useRegularExpression;
    }

    public string SearchTerm { get; }

    public TextSearchScope Scope { get; }

    public bool UseRegularExpression { get; }
  }
}
