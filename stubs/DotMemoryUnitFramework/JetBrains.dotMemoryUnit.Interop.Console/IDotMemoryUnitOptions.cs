// Stand-in for the memory unit-testing framework's options of the server as the server reads them.
using JetBrains.CommandLine.Interop.Profiler;
using JetBrains.dotMemoryUnit.Interop.Interface;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Interop.Console
{
  public interface IDotMemoryUnitOptions
  {
    FileSystemPath Executable { get; }

    string Arguments { get; }

    /// <summary>Null when not given.</summary>
    FileSystemPath WorkingDir { get; }

    /// <summary>The folder for workspaces; null when not given.</summary>
    FileSystemPath WorkspaceDir { get; }

    /// <summary>The report of saved workspaces; null when not given.</summary>
    FileSystemPath OutputFile { get; }

    /// <summary>The folder of this run's snapshots, inside the temporary folder.</summary>
    FileSystemPath SnapshotsTempDir { get; }

    bool IsExitCodePropagated { get; }

    bool DoNotInheritConsole { get; }

    bool IsInstrumentationDisabled { get; }

    bool NoCheckForUpdates { get; }

    bool IsAutoCleanupDisabled { get; }

    IProfilerCoreOptions CoreOptions { get; }

    IDotMemoryUnitInternalOptions Internals { get; }
  }
}
