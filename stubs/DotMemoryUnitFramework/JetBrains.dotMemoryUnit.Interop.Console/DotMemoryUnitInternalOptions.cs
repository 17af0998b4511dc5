// Stand-in for the memory unit-testing framework's internal options of the server on its command line.
using System;
using JetBrains.dotMemoryUnit.Interop.Interface;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotMemoryUnit.Interop.Console
{
  public class DotMemoryUnitInternalOptions : IDotMemoryUnitInternalOptions
  {
    /// <summary>A new name for each server unless one is given.</summary>
    [StringOption("instance-name", SymbolicValue = "<name>", HelpText = "Name of this server instance (internal)")]
    public string InstanceName = Guid.NewGuid().ToString();

    [StringOption("dmu-mode", SymbolicValue = "<mode>", HelpText = "Mode the server is used in (internal)")]
    public string UsageMode;

    string IDotMemoryUnitInternalOptions.InstanceName => InstanceName;

    string IDotMemoryUnitInternalOptions.UsageMode => UsageMode;
  }
}
