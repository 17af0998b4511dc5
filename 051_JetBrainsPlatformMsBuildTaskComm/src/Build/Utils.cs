/*
 * Formats an exception as its message, a newline, then its stack trace.
 */
using System;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build
{
  public static class Utils
  {
    public static string AsString(this Exception ex)
    {
      return string.Format("{0}\n{1}", ex.Message, ex.StackTrace);
    }
  }
}
