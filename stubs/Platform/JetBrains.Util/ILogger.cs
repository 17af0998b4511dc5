// Stand-in for the platform's logger: writes records of one category to the listeners of LogManager.
using System;

namespace JetBrains.Util
{
  public interface ILogger
  {
    bool IsEnabled(LoggingLevel level);

    void Log(LoggingLevel level, string message, Exception exception = null);
  }
}
