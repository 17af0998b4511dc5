/*
 * Declares the deprecated implicit attach form, whose only input is the required integer ID of the
 * already running process to profile.
 */
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.DeprecatedOptions
{
  [ImplicitGroupDefinition("<implicit-attach>", HelpText = "Profile an already running process.")]
  public sealed class AttachImplicitCommand : IImplicitCommand
  {
    [IntOption("pid", SymbolicValue = "<pid>", HelpText = "ID of the profiled process", IsRequired = true)]
    public readonly int Pid;
  }
}
