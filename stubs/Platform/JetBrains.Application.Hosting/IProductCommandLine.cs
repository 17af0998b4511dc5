// Stand-in for the platform's command line of the product as components see it: whether a switch is given, and its value.
namespace JetBrains.Application.Hosting
{
  public interface IProductCommandLine
  {
    /// <summary>Whether the key is given, in its case or, unless case-sensitive, in any case.</summary>
    bool IsKeyDefined(string key, bool caseSensitive);

    /// <summary>The value of the key, whatever its case; null when it is not given or has no value.</summary>
    string TryGetKeyValue(string key);
  }
}
