// Stand-in for the platform's string extensions.
namespace JetBrains.Util.Extension
{
  public static class StringExtension
  {
    /// <summary>The text after the first occurrence of the separator; the whole text when there is none.</summary>
    /// <summary>Whether the text is null or empty.</summary>
    public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

    public static string SubstringAfter(this string text, string separator)
    {
      var index = text.IndexOf(separator, System.StringComparison.Ordinal);
      return index < 0 ? text : text.Substring(index + separator.Length);
    }
  }
}
