// Stand-in for the platform's helpers of texts: blank ones, the start of an identifier, line breaks replaced, items
// appended with a delimiter.
using System;
using System.Collections.Generic;
using System.Text;

namespace JetBrains.Util
{
  public static class TextStringEx
  {
    public static bool IsNullOrWhitespace(this string text) => string.IsNullOrWhiteSpace(text);

    /// <summary>Whether the character may start an identifier: a letter or an underscore.</summary>
    public static bool IsIdentifierStart(this char c) => char.IsLetter(c) || c == '_';

    /// <summary>The text with each line break (CR LF, CR or LF) replaced.</summary>
    public static string ReplaceNewLines(this string text, string replacement) =>
      text.Replace("\r\n", replacement).Replace('\r', '\n').Replace("\n", replacement);

    public static StringBuilder AppendDelimited<T>(this StringBuilder builder, IEnumerable<T> items, Func<T, string> toString, string delimiter)
    {
      var first = true;
      foreach (var item in items)
      {
        if (!first)
          builder.Append(delimiter);
        builder.Append(toString(item));
        first = false;
      }
      return builder;
    }
  }
}
