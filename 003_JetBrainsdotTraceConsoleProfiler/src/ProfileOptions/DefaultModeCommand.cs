/*
 * Adds the options of a command that describes the profiling session directly on the command line:
 * target runtime, profiling type, API control and core profiler sub-options. The protected
 * constructor forwards the common settings to BaseModeCommand and stores the runtime, profile type
 * and API flag. Neither constructor sets myCoreOptions, so for objects they build CoreOptions
 * returns null. RunApplication passes any IDefaultModeCommand to BuildConfigurationFromCommands.
 */
using System;
using JetBrains.CommandLine.Attributes;
using JetBrains.CommandLine.Interop.Attributes;
using JetBrains.CommandLine.Interop.Profiler;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  public abstract class DefaultModeCommand : BaseModeCommand, IDefaultModeCommand
  {
    [OptionOrder(2000)][EnumOption("framework", typeof(ProfileRuntime), HelpText = "Specifies the runtime used to run the profiled application.", IsRequired = true)]
    [MacAndLinuxOptionFilter]
    private readonly ProfileRuntime myRuntime;
    
    /// <summary>
    /// The field is typed as the interface so any of the four listed option classes can be stored.
    /// The help text names Sampling as the type used when none is given.
    /// </summary>
    [OptionOrder(3000)]
    [ExplicitGroup("<profiling-type>", "profiling-type", typeof(TimelineProfileTypeOptions), typeof(SamplingProfileTypeOptions), typeof(TracingProfileTypeOptions), typeof(LineByLineProfileTypeOptions),
      HelpText = "Profiling type. If not specified, the 'Sampling' type is used\n" +
                 "Depending on ${FormattedKey}, you can specify additional parameters:")]
    private readonly IProfileTypeOptions myProfileType;

    [OptionOrder(3000)]
    [BoolOption("use-api", HelpText = "Control profiling session using the API")]
    private readonly bool myUseApi;
    
    [OptionOrder(3000)]
    [SubOptions]
    private readonly ProfilerCoreOptions myCoreOptions;

    protected DefaultModeCommand()
    {
    }

    protected DefaultModeCommand(
      TimeSpan? takeSnapshotTimeout,
      bool transparentExitCodeOption,
      string storeSnapshotLocation,
      IProfileTypeOptions profileType,
      bool useApi,
      bool noCheckForUpdates,
      ProfileRuntime runtime)
      : base(storeSnapshotLocation,takeSnapshotTimeout, transparentExitCodeOption, noCheckForUpdates)
    {
      myProfileType = profileType;
      myUseApi = useApi;
      myRuntime = runtime;
    }

    public IProfileTypeOptions ProfileTypeOption => myProfileType;

    public bool UseApi => myUseApi;

    public IProfilerCoreOptions CoreOptions => myCoreOptions;

    public ProfileRuntime Runtime => myRuntime;
  }
}
