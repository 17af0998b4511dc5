// Stand-in for the profiler's helpers that make absolute paths of command-line text, relative to the current folder.
using System;
using JetBrains.Util;

namespace JetBrains.Profiler.Util
{
  public static class FileSystemPathHelper
  {
    /// <summary>The absolute path of the text; Empty when it is no path.</summary>
    public static FileSystemPath BuildAbsolutePath(string text) => FileSystemPath.TryParse(text);

    /// <summary>The absolute path of the text with quotes and blanks around it dropped and %VARIABLES% expanded; null when it is no path.</summary>
    public static FileSystemPath BuildAbsolutePathFromCommandLine(string text)
    {
      if (string.IsNullOrEmpty(text))
        return null;
      var path = FileSystemPath.TryParse(Environment.ExpandEnvironmentVariables(text.Trim().Trim('"')));
      return path.IsEmpty ? null : path;
    }
  }
}
