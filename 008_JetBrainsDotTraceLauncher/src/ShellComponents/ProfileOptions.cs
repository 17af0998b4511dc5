/*
 * Command-line schema for the console profiler: a required, existing executable path at position
 * 0, and remaining tokens from position 1 as its arguments. An optional existing working
 * directory, a profiling type defaulting to Sampling, and an advanced "internal" group holding one
 * core-log switch complete it.
 */
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.DotTraceLauncher.ShellComponents
{
  [SupportsHelpCommand]
  [AppName("ConsoleProfiler")]
  public class ProfileOptions
  {
    [OptionOrder(OptionOrder.AfterAll), FileOption(0, "<executable>", HelpText = "Path to the executable of the profiled application", MustExist = true, IsRequired = true)]
    public readonly FileSystemPath Application;

    /// <summary>
    /// Tokens that start with a dash would be read as launcher options, so they must be escaped
    /// with a double dash to reach the profiled application.
    /// </summary>
    [OptionOrder(OptionOrder.AfterAll), NonKeyedTail(1, HelpText = "Application arguments. If argument (or <executable>) starts with dash (-), use double dash (--) to escape it. See examples below")]
    public readonly string Arguments;

    [OptionOrder(OptionOrder.Normal), DirectoryOption("work-dir", HelpText = "Path to the working directory of the profiled application", MustExist = true)]
    public readonly FileSystemPath WorkingDirectory;

    [OptionOrder(OptionOrder.Normal), EnumOption("profiling-type", typeof(ProfileType), DefaultValue = ProfileType.Sampling, HelpText = "Profiling type. If it is not specified, the 'Sampling' type is used.")]
    public readonly ProfileType ProfileTypeOption;
    
    [SubOptions]
    public readonly InternalOptions Internal;

    [AdvancedOptions("internal")]
    public class InternalOptions
    {
      [OptionOrder(OptionOrder.Normal), BoolOption("enable_core_logs", HelpText = "Turn on core logs")]
      public readonly bool EnableCoreLogs;
    }
    
    /// <summary>
    /// Each value maps to a session info in RunApplication.ProfileTypeToInfo; a new value needs a
    /// case there or it throws.
    /// </summary>
    public enum ProfileType
    {
      Sampling,
      Tracing,
      LineByLine,
      Timeline
    }
  }
}
