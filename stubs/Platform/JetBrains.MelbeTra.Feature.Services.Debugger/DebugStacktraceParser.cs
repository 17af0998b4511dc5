// Stand-in for the product's parser of a .NET exception's stack trace as the debugger shows it: one frame a line that
// starts with "at", with the file and line after " in " where they are given.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Debugger
{
  public static class DebugStacktraceParser
  {
    private static readonly Regex ourFrame = new Regex(@"^\s*at\s+(?<method>.+?)(\s+in\s+(?<file>.+):line\s+(?<line>\d+))?\s*$");

    public static IReadOnlyList<StackTraceInfo> ParseStackTrace(ISolution solution, ILogger log, string stackTrace)
    {
      var frames = new List<StackTraceInfo>();
      foreach (var line in stackTrace.Split('\n'))
      {
        var match = ourFrame.Match(line.TrimEnd('\r'));
        if (!match.Success)
        {
          if (line.Trim().Length > 0)
            log.Trace("Not a frame: " + line.Trim());
          continue;
        }
        frames.Add(match.Groups["file"].Success
          ? new StackTraceInfo(match.Groups["method"].Value, match.Groups["file"].Value, int.Parse(match.Groups["line"].Value))
          : new StackTraceInfo(match.Groups["method"].Value, null, null));
      }
      return frames;
    }
  }
}
