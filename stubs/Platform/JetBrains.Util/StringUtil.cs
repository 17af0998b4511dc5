// Stand-in for the platform's string helpers.
namespace JetBrains.Util
{
  public static class StringUtil
  {
    public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

    public static bool IsEmpty(this string text) => string.IsNullOrEmpty(text);

    public static bool IsNullOrWhitespace(string text) => string.IsNullOrWhiteSpace(text);

    /// <summary>A new random name of letters and digits, fit for a file.</summary>
    public static string GenerateRandomName() => System.Guid.NewGuid().ToString("N").Substring(0, 12);

    public static bool Contains(this string text, char character) => text.IndexOf(character) >= 0;

    /// <summary>The lines of the text, split at CR LF, LF or CR.</summary>
    public static string[] SplitByNewLine(string text) => text.Split(new[] {"\r\n", "\n", "\r"}, System.StringSplitOptions.None);

    /// <summary>The enum member named by the text; the enum's default for null or empty text.</summary>
    public static T ToEnum<T>(this string text, bool ignoreCase = true) where T : struct
    {
      return string.IsNullOrEmpty(text) ? default(T) : (T) System.Enum.Parse(typeof(T), text, ignoreCase);
    }

    /// <summary>The enum member named by the text; null for null or empty text.</summary>
    public static T? ToEnumNullable<T>(this string text) where T : struct
    {
      return string.IsNullOrEmpty(text) ? (T?) null : text.ToEnum<T>();
    }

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

    /// <summary>The text with the first letter of each word in upper case.</summary>
    public static string CapitalizeWords(this string text) =>
      System.Text.RegularExpressions.Regex.Replace(text, @"\b\p{Ll}", match => match.Value.ToUpperInvariant());
  }
}
