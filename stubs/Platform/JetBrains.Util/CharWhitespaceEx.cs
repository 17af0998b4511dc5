// Stand-in for the platform's test of a character that is white space but no line break (a space, a tab).
namespace JetBrains.Util
{
  public static class CharWhitespaceEx
  {
    public static bool IsPureWhitespace(this char c) => char.IsWhiteSpace(c) && c != '\n' && c != '\r' && c != '\u2028' && c != '\u2029' && c != '\u0085';
  }
}
