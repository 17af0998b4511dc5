// Stand-in for the platform's English nouns: the plural of a noun.
namespace JetBrains.Util
{
  public static class NounUtil
  {
    /// <summary>The noun as the count asks: singular for one, plural otherwise.</summary>
    public static string ToPluralOrSingular(string noun, int count) => count == 1 ? noun : GetPlural(noun);

    public static string GetPlural(string noun)
    {
      if (noun.EndsWith("s") || noun.EndsWith("x") || noun.EndsWith("ch") || noun.EndsWith("sh"))
        return noun + "es";
      if (noun.Length > 1 && noun.EndsWith("y") && "aeiou".IndexOf(noun[noun.Length - 2]) < 0)
        return noun.Substring(0, noun.Length - 1) + "ies";
      return noun + "s";
    }
  }
}
