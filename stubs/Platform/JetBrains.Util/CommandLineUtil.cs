// Stand-in for the platform's command-line helpers.
namespace JetBrains.Util
{
  public static class CommandLineUtil
  {
    /// <summary>Wraps an argument that is empty or holds a space, tab or quote in quotes, escaping the quotes inside.</summary>
    public static string QuoteIfNeeded(string argument)
    {
      if (argument.Length > 0 && argument.IndexOfAny(new[] {' ', '\t', '"'}) < 0)
        return argument;
      return "\"" + argument.Replace("\"", "\\\"") + "\"";
    }
      /// <summary>The arguments as one command line, each quoted where needed.</summary>
    public static string ToString(System.Collections.Generic.IEnumerable<string> arguments) =>
      string.Join(" ", System.Linq.Enumerable.Select(arguments, QuoteIfNeeded));
}
}
