/*
 * Declares the Timeline profiling type; unlike the sampling, tracing and line-by-line types it has
 * no time measurement, since it derives straight from ProfileTypeOptionsBase. Its two flags,
 * native allocation collection and TPL disabling, are offered only on Windows and are not set by
 * any constructor.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [ExplicitGroupDefinition("profiling-type", "Timeline")]
  public class TimelineProfileTypeOptions : ProfileTypeOptionsBase
  {
    public TimelineProfileTypeOptions()
      : base(ProfileType.Timeline)
    {
    }

    [WindowsOptionFilter]
    [BoolOption("collect-native-allocations", HelpText = "Collect data on native memory allocation. Important! This option slows down the profiled application")]
    public readonly bool CollectNativeAllocations;

    [WindowsOptionFilter]
    [BoolOption("disable-tpl", HelpText="If specified, may improve performance, but snapshots will lack TPL data: there will be no 'Task' nodes in Call Tree, 'async' call nodes will be shown without 'await' and 'continuations' parts")]
    public readonly bool DisableTpl;
  }
}
