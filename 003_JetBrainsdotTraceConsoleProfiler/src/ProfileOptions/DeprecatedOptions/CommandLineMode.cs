/*
 * Holds the deprecated command-line configuration: a required target that is either a start or an
 * attach implicit command, a required positional snapshot path, an API flag and a profiling type
 * enum that defaults to Sampling. Callers read the profiling type through ProfileTypeOption, which
 * turns the stored enum into an options object.
 */
using System;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.DeprecatedOptions
{
  [ImplicitGroupDefinition("<command-line>", HelpText = "Take profiling configuration from command-line arguments.")]
  public sealed class CommandLineMode : IMode
  {
    [ImplicitGroup("<profiling-target>", typeof(StartImplicitCommand), typeof(AttachImplicitCommand),
      HelpText = "Application to be profiled: either a standalone app or a running process.", IsRequired = true)]
    public readonly IImplicitCommand ImplicitCommand;

    [EnumOption("profiling_type", typeof(ProfileType), DefaultValue=ProfileType.Sampling, HelpText = "profiling type.")]
    private readonly ProfileType myProfileTypeOption;

    [StringOption(0, "<snapshot-path>", IsRequired=true, HelpText = "path to the directory (or file) where performance snapshots must be saved")]
    public readonly string StoreSnapshotLocation;

    [BoolOption("use_api", HelpText = "control profiling session through API")]
    public readonly bool UseApi;

    public IProfileTypeOptions ProfileTypeOption
    {
      get
      {
        // Builds a fresh object on each read with parameterless constructors, so the performance
        // types get PerformanceCounter time measurement; an enum value outside the four listed
        // cases throws ArgumentOutOfRangeException.
        switch (myProfileTypeOption)
        {
          case ProfileType.Sampling:
            return new SamplingProfileTypeOptions();
          case ProfileType.Tracing:
            return new TracingProfileTypeOptions();
          case ProfileType.LineByLine:
            return new LineByLineProfileTypeOptions();
          case ProfileType.Timeline:
            return new TimelineProfileTypeOptions();
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }
  }
}
