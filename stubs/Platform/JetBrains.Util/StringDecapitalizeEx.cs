// Stand-in for the platform's text with its first letter in lower case.
namespace JetBrains.Util
{
  public static class StringDecapitalizeEx
  {
    public static string Decapitalize(this string text) =>
      string.IsNullOrEmpty(text) ? text : char.ToLowerInvariant(text[0]) + text.Substring(1);
  }
}
