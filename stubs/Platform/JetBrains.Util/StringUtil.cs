// Stand-in for the platform's string helpers.
namespace JetBrains.Util
{
  public static class StringUtil
  {
    public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

    public static string FormatWith(this string format, params object[] args)
    {
      return string.Format(format, args);
    }

    /// <summary>The text in double quotes when it holds a space or a quote, else as it is.</summary>
    public static string QuoteIfNeeded(this string text)
    {
      if (text.IndexOf(' ') < 0 && text.IndexOf('\t') < 0 && text.IndexOf('"') < 0)
        return text;
      return "\"" + text.Replace("\"", "\\\"") + "\"";
    }
  }
}
