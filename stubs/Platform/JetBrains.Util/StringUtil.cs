// Stand-in for the platform's string helpers.
namespace JetBrains.Util
{
  public static class StringUtil
  {
    public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

    /// <summary>The text with its first letter in upper case.</summary>
    public static string Capitalize(this string text) =>
      string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);

    /// <summary>The text's last character; throws for an empty text.</summary>
    public static char Last(string text) => text[text.Length - 1];

    public static bool IsEmpty(this string text) => string.IsNullOrEmpty(text);

    public static bool IsNullOrWhitespace(string text) => string.IsNullOrWhiteSpace(text);

    /// <summary>Whether the text is null, empty or only white space.</summary>
    public static bool IsWhitespace(this string text) => string.IsNullOrWhiteSpace(text);

    /// <summary>The text of what the function gives ("null" for null); when it throws, the exception's type and message.</summary>
    public static string GetStringOrErrorMessage(System.Func<object> function)
    {
      try
      {
        return function()?.ToString() ?? "null";
      }
      catch (System.Exception exception)
      {
        return $"<{exception.GetType().Name}: {exception.Message}>";
      }
    }

    /// <summary>A name of the object for logs: its type's name and a number that stays the same for the object.</summary>
    public static string GenerateRandomNameForObject(object instance) =>
      instance == null ? "null" : $"{instance.GetType().Name}#{System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(instance):X}";

    /// <summary>A new random name of letters and digits, fit for a file.</summary>
    public static string GenerateRandomName() => System.Guid.NewGuid().ToString("N").Substring(0, 12);

    /// <summary>A new random name of letters and digits of the given length (at most 32).</summary>
    public static string GenerateRandomName(int length) => System.Guid.NewGuid().ToString("N").Substring(0, length);

    /// <summary>The text with its first letter in lower case.</summary>
    public static string Decapitalize(string text) => StringDecapitalizeEx.Decapitalize(text);

    public static bool Contains(this string text, char character) => text.IndexOf(character) >= 0;

    /// <summary>The lines of the text, split at CR LF, LF or CR.</summary>
    public static string[] SplitByNewLine(this string text) => text.Split(new[] {"\r\n", "\n", "\r"}, System.StringSplitOptions.None);

    /// <summary>The lines of the text, at most so many: the last holds the rest of the text.</summary>
    public static string[] SplitByNewLine(this string text, int maxCount) => text.Split(new[] {"\r\n", "\n", "\r"}, maxCount, System.StringSplitOptions.None);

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

    /// <summary>The text in double quotes when it holds a space or a quote, else as it is; "null" for none.</summary>
    public static string QuoteIfNeeded(this string text)
    {
      if (text == null)
        return "null";
      if (text.IndexOf(' ') < 0 && text.IndexOf('\t') < 0 && text.IndexOf('"') < 0)
        return text;
      return "\"" + text.Replace("\"", "\\\"") + "\"";
    }

    /// <summary>The text with the first letter of each word in upper case.</summary>
    public static string CapitalizeWords(this string text) =>
      System.Text.RegularExpressions.Regex.Replace(text, @"\b\p{Ll}", match => match.Value.ToUpperInvariant());

    public static string FormatEx(this string format, params object[] args) => args == null || args.Length == 0 ? format : string.Format(format, args);

    /// <summary>The text itself when it is at most the length, else its start and end around an ellipsis, within the length.</summary>
    public static string DropMiddleIfLong(this string text, int maxLength)
    {
      if (text == null || text.Length <= maxLength)
        return text;
      const string ellipsis = "…";
      var head = (maxLength - ellipsis.Length + 1) / 2;
      var tail = maxLength - ellipsis.Length - head;
      return text.Substring(0, head) + ellipsis + text.Substring(text.Length - tail);
    }

    /// <summary>The boolean the text reads as ("true", "False", ...); null for other text.</summary>
    public static bool? ToBool(this string text) => bool.TryParse(text, out var value) ? value : (bool?) null;

    /// <summary>The member of the enum that the text names, in any case; the enum's default for other text.</summary>
    public static T ToEnumSafe<T>(this string text) where T : struct => System.Enum.TryParse(text, true, out T value) ? value : default(T);
      public static string Join(System.Collections.Generic.IEnumerable<string> items, string separator) => string.Join(separator, items);
    public static string ToHexString(byte[] bytes) => ArrayUtil.ToHexString(bytes);

    /// <summary>The type's full name, quoted when it has spaces.</summary>
    public static string QuoteIfNeeded(this System.Type type) => type.FullName.QuoteIfNeeded();

    public static bool IsNotEmpty(this string text) => !string.IsNullOrEmpty(text);

    /// <summary>The text with the characters that are not allowed in a URL escaped.</summary>
    /// <summary>The text as a window's title: on one line, without the spaces around it; empty for null.</summary>
    public static string MakeTitle(string text) =>
      string.Join(" ", (text ?? "").Split(new[] {"\r\n", "\n", "\r"}, System.StringSplitOptions.RemoveEmptyEntries)).Trim();

    public static string UrlEncode(string text) => System.Uri.EscapeDataString(text);

    /// <summary>A hash of the text's characters that is the same on every platform and run (FNV-1a), of the characters
    /// as they are or, when ignoring case, in upper case.</summary>
    public static int GetPlatformIndependentHashCode(this string text, bool ignoreCase)
    {
      var hash = 2166136261u;
      foreach (var character in text)
        hash = (hash ^ (ignoreCase ? char.ToUpperInvariant(character) : character)) * 16777619u;
      return (int) hash;
    }
}
}
