// Stand-in for the diagnostics library's logging of an exception at a level, with a message or with its own.
using System;

namespace JetBrains.Diagnostics
{
  public static class LogExceptionEx
  {
    public static void Error(this ILog log, Exception exception, string message = null) =>
      log.Error("{0}", Text(exception, message));

    public static void Verbose(this ILog log, Exception exception, string message = null) =>
      log.Verbose("{0}", Text(exception, message));

    private static string Text(Exception exception, string message) =>
      message == null ? exception.ToString() : message + Environment.NewLine + exception;
  }
}
