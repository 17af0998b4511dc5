// Stand-in for the platform's console output helpers: a line to standard output or to standard error.
namespace JetBrains.Util.Console
{
  public static class OutputUtil
  {
    public static void WriteLineOutput(string text) => System.Console.Out.WriteLine(text);

    public static void WriteLineError(string text) => System.Console.Error.WriteLine(text);
  }
}
