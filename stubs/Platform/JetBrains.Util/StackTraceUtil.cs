// Stand-in for the platform's helper that captures the calling thread's stack trace as text.
using System.Diagnostics;

namespace JetBrains.Util
{
  public static class StackTraceUtil
  {
    /// <summary>The stack trace of the caller, with file names and lines when asked and known.</summary>
    public static string CaptureAndFormatStackTrace(bool withFileInfo) => new StackTrace(1, withFileInfo).ToString();
  }
}
