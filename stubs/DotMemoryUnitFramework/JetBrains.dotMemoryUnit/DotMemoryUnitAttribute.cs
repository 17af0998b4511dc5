// Stand-in for the memory unit-testing framework's attribute of an assembly, test class or test method: when and
// where its workspaces are saved, and how many and how much of them at most.
using System;

namespace JetBrains.dotMemoryUnit
{
  [Serializable]
  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
  public class DotMemoryUnitAttribute : Attribute
  {
    /// <summary>The settings where no scope sets any: save when a memory check fails, with no limits.</summary>
    public static readonly DotMemoryUnitAttribute Default = new DotMemoryUnitAttribute {SavingStrategy = SavingStrategy.OnCheckFail, WorkspaceNumberLimit = int.MaxValue, DiskSpaceLimit = long.MaxValue};

    public SavingStrategy SavingStrategy { get; set; }

    /// <summary>At most this many workspaces; -1 when not set.</summary>
    public int WorkspaceNumberLimit { get; set; } = -1;

    /// <summary>At most this many bytes of workspaces; -1 when not set.</summary>
    public long DiskSpaceLimit { get; set; } = -1;

    /// <summary>Whether a memory check fails when the test does not run under the framework's profiler (else it is
    /// skipped).</summary>
    public bool FailIfRunWithoutSupport { get; set; } = true;

    /// <summary>The folder to save workspaces in; null when not set.</summary>
    public string Directory { get; set; }

    public override string ToString() => $"SavingStrategy={SavingStrategy}; WorkspaceNumberLimit={WorkspaceNumberLimit}; DiskSpaceLimit={DiskSpaceLimit}; Directory={Directory}";
  }
}
