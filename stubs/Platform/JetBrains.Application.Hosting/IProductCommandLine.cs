// Stand-in for the platform's command line of the product as components see it: whether a switch is given.
namespace JetBrains.Application.Hosting
{
  public interface IProductCommandLine
  {
    /// <summary>Whether the key is given, in its case or, unless case-sensitive, in any case.</summary>
    bool IsKeyDefined(string key, bool caseSensitive);
  }
}
