/*
 * Routes symbol logging in tests: failures go to the application logger as errors, and
 * informational messages go to the console with composite formatting.
 */
using System;
using JetBrains.Application;
using JetBrains.Symbols;
using JetBrains.Util.Logging;

namespace JetBrains.TestFramework.Symbols
{
  [ShellComponent]
  public class FakePdbSpecificLogger : DefaultPdbSpecificLogger
  {
    public override void LogFailure(string format, params object[] args)
    {
      Logger.LogError(format, args);
    }

    public override void LogInformation(string format, params object[] args)
    {
      Console.WriteLine(format, args);
    }
  }
}
