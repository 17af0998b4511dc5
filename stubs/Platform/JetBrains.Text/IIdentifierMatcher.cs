// Stand-in for the platform's matcher of identifiers against the text typed in a search.
namespace JetBrains.Text
{
  public interface IIdentifierMatcher
  {
    bool Matches(string identifier);
  }
}
