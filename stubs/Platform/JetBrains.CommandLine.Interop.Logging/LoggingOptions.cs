// Stand-in for the shared command-line options of logging: the log file and the level of the records written there.
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.CommandLine.Interop.Logging
{
  public class LoggingOptions
  {
    [StringOption("log-file", SymbolicValue = "<file>", HelpText = "File to write the log to")]
    public string LogFile;

    [StringOption("log-level", SymbolicValue = "<level>", HelpText = "Level of the records written to the log: Error, Warn, Info, Verbose or Trace")]
    public string LogLevel;

    public static LoggingOptions Parse(string logLevel, string logFile) => new LoggingOptions {LogLevel = logLevel, LogFile = logFile};
  }
}
