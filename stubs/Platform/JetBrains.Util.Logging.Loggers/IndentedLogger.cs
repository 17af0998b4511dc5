// Stand-in for the platform's logger that indents its messages by the depth of the indents open.
using System;
using System.Threading;

namespace JetBrains.Util.Logging.Loggers
{
  public class IndentedLogger : ILogger
  {
    private readonly ILogger myLogger;
    private readonly string myIndent;
    private readonly ThreadLocal<int> myDepth = new ThreadLocal<int>();

    public IndentedLogger(ILogger logger, string indent)
    {
      myLogger = logger;
      myIndent = indent;
    }

    /// <summary>The messages logged on this thread are indented once more until the cookie is disposed.</summary>
    public IDisposable Indent()
    {
      myDepth.Value++;
      return JetBrains.DataFlow.Disposable.CreateAction(() => myDepth.Value--);
    }

    private string Indented(string message)
    {
      var prefix = "";
      for (var i = 0; i < myDepth.Value; i++)
        prefix += myIndent;
      return prefix + message;
    }

    public bool IsEnabled(LoggingLevel level) => myLogger.IsEnabled(level);

    public void Log(LoggingLevel level, string message, Exception exception = null) => myLogger.Log(level, Indented(message), exception);

    public void Trace(string message) => myLogger.Log(LoggingLevel.TRACE, Indented(message));

    public void Warn(string message) => myLogger.Log(LoggingLevel.WARN, Indented(message));

    public void Error(string message) => myLogger.Log(LoggingLevel.ERROR, Indented(message));
  }
}
