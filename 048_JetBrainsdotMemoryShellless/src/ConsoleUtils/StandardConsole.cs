using System;

namespace JetBrains.dotMemory.Shellless.ConsoleUtils
{
  /// <summary>
  /// Information to the standard output, errors in red to the standard error.
  /// </summary>
  public sealed class StandardConsole : IConsole
  {
    public void Info (string message)
    {
      Console.Out.WriteLine (message);
    }

    public void Error (string message)
    {
      using (ConsoleDecoration.ForegroundColor (ConsoleColor.Red))
        Console.Error.WriteLine (message);
    }
  }
}
