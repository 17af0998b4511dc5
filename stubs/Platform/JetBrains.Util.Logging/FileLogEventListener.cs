// Stand-in for the platform's file log: appends each record as a line to one file.
using System;
using System.IO;

namespace JetBrains.Util.Logging
{
  public class FileLogEventListener : ILogEventListener
  {
    private readonly FileSystemPath myPath;

    public FileLogEventListener(FileSystemPath path)
    {
      myPath = path;
      Directory.CreateDirectory(Path.GetDirectoryName(path.FullPath));
    }

    /// <summary>A log that appends to the file, or starts it anew.</summary>
    public FileLogEventListener(FileSystemPath path, bool append) : this(path)
    {
      if (!append)
        File.WriteAllText(path.FullPath, "");
    }

    /// <summary>The layout of a record; without one, a line of time, level, category and message.</summary>
    public PatternLayout Layout { get; set; }

    public void OnLogEvent(LogEvent logEvent) => OnLogEvent(logEvent.Level, logEvent.Category, logEvent.Message, logEvent.OriginalException);

    public void OnLogEvent(LoggingLevel level, string category, string message, Exception exception)
    {
      var line = Layout != null ? Layout.Format(level, category, message, exception) : $"{DateTime.Now:HH:mm:ss.fff} |{level}| {category} | {message}{(exception == null ? "" : Environment.NewLine + exception)}{Environment.NewLine}";
      lock (this)
        File.AppendAllText(myPath.FullPath, line);
    }
  }
}
