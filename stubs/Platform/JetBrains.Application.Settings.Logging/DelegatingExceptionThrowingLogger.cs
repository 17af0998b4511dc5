// Stand-in for the platform's logger of the settings engine that hands each record on to another logger.
using System;
using JetBrains.Util;

namespace JetBrains.Application.Settings.Logging
{
  public class DelegatingExceptionThrowingLogger : IExceptionThrowingLogger
  {
    private readonly ILogger myLogger;

    public DelegatingExceptionThrowingLogger(ILogger logger)
    {
      myLogger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public bool IsEnabled(LoggingLevel level) => myLogger.IsEnabled(level);

    public void Log(LoggingLevel level, string message, Exception exception = null) => myLogger.Log(level, message, exception);
  }
}
