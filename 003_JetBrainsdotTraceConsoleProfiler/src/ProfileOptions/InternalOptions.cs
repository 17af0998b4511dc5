/*
 * Groups the advanced internal options, debug logging and a log file path, both sharing
 * OptionOrder 3000.
 */
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [AdvancedOptions("internal")]
  public class InternalOptions
  {
    [BoolOption("debug-logging", HelpText = "Enable debug logging")]
    [OptionOrder(3000)]
    public readonly bool DebugLogging;

    [FileOption("log-file", HelpText = "File name for saving logs")]
    [OptionOrder(3000)]
    public readonly FileSystemPath LogFile;

    public InternalOptions()
    {
    }

    /// <summary>
    /// Sets only DebugLogging; LogFile keeps its default of null.
    /// </summary>
    public InternalOptions(bool debugLogging)
    {
      DebugLogging = debugLogging;
    }
  }
}
