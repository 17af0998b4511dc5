// Stand-in for the platform's console log of a console program: while the application lives it prints each log
// record's message, errors to standard error and the rest to standard output; verbose and trace records only with Debug.
using System;
using JetBrains.Application;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Common.Util.Shell.ConsoleHelpers
{
  [ShellComponent]
  public class CompactConsoleLogger : ILogEventListener
  {
    public CompactConsoleLogger(Lifetime lifetime)
    {
      LogManager.Instance.AddOmnipresentLogger(lifetime, this, LoggingLevel.TRACE);
    }

    public bool Debug { get; set; }

    public void OnLogEvent(LogEvent logEvent) => OnLogEvent(logEvent.Level, logEvent.Category, logEvent.Message, logEvent.OriginalException);

    public void OnLogEvent(LoggingLevel level, string category, string message, Exception exception)
    {
      if (level > LoggingLevel.INFO && !Debug)
        return;
      var text = Debug && exception != null ? message + Environment.NewLine + exception : message;
      if (level <= LoggingLevel.ERROR)
        System.Console.Error.WriteLine(text);
      else
        System.Console.Out.WriteLine(text);
    }
  }
}
