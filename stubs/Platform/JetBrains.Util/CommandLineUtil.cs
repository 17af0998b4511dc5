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
  }
}
