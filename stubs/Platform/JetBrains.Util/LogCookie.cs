// Stand-in for the platform's cookie that logs the work between its start and its disposal, under a name.
using System;
using JetBrains.Util.Logging;

namespace JetBrains.Util
{
  public sealed class LogCookie : IDisposable
  {
    private static readonly ILogger ourLogger = Logger.GetLogger<LogCookie>();
    private readonly string myName;

    public LogCookie(string name)
    {
      myName = name;
      ourLogger.Trace("{0} started", name);
    }

    public void Dispose() => ourLogger.Trace("{0} done", myName);
  }
}
