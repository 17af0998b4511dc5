// Stand-in for the platform's tests of characters: whether one starts or goes on an identifier.
namespace JetBrains.Util
{
  public static class CharEx
  {
    public static bool IsIdentifierStart(char c) => char.IsLetter(c) || c == '_';

    public static bool IsIdentifierPart(char c) => char.IsLetterOrDigit(c) || c == '_';
  }
}
