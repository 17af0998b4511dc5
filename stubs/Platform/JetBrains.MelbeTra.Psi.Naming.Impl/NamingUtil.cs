// Stand-in for the language engine's helpers of names: whether a text is an identifier (a letter or underscore, then
// letters, digits and underscores).
namespace JetBrains.MelbeTra.Psi.Naming.Impl
{
  public static class NamingUtil
  {
    public static bool IsIdentifier(string text)
    {
      if (string.IsNullOrEmpty(text) || !(char.IsLetter(text[0]) || text[0] == '_'))
        return false;
      for (var i = 1; i < text.Length; i++)
        if (!(char.IsLetterOrDigit(text[i]) || text[i] == '_'))
          return false;
      return true;
    }
  }
}
