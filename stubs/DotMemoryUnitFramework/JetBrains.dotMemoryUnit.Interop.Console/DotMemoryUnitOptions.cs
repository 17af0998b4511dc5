// Stand-in for the memory unit-testing framework's options of the server, as the command line of the newer style gives
// them: the test runner to start with its arguments after "--", and the server's settings.
using JetBrains.CommandLine.Interop.Logging;
using JetBrains.CommandLine.Interop.Profiler;
using JetBrains.dotMemoryUnit.Interop.Interface;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotMemoryUnit.Interop.Console
{
  [AppName("dotMemoryUnit")]
  [SupportsHelpKeys]
  public class DotMemoryUnitOptions : IDotMemoryUnitOptions
  {
    [FileOption(0, "<target-executable>", IsRequired = true, MustExist = true, HelpText = "Test runner to start under the memory profiler")]
    public FileSystemPath Executable;

    [NonKeyedTail(1, HelpText = "Arguments of the test runner, after --")]
    public string Arguments;

    [DirectoryOption("work-dir", HelpText = "Working folder of the test runner")]
    public FileSystemPath WorkingDir;

    [DirectoryOption("temp-dir", HelpText = "Folder for the snapshots of the run")]
    public FileSystemPath TempDir;

    [DirectoryOption("workspace-dir", HelpText = "Folder to save the workspaces in, instead of the one the tests give")]
    public FileSystemPath WorkspaceDir;

    [FileOption("output-file", HelpText = "XML report of the saved workspaces")]
    public FileSystemPath OutputFile;

    [BoolOption("propagate-exit-code", HelpText = "End with the exit code of the test runner")]
    public bool IsExitCodePropagated;

    [BoolOption("no-console-inherit", HelpText = "Start the test runner without this console")]
    public bool DoNotInheritConsole;

    [BoolOption("no-instrumentation", HelpText = "Don't instrument the tests")]
    public bool IsInstrumentationDisabled;

    [BoolOption("no-check-for-updates", HelpText = "Don't check for updates")]
    public bool NoCheckForUpdates;

    [BoolOption("no-auto-cleanup", HelpText = "Keep old workspaces instead of deleting them")]
    public bool IsAutoCleanupDisabled;

    [SubOptions]
    public LoggingOptions LoggingOptions;

    public IProfilerCoreOptions CoreOptions;

    [SubOptions]
    public DotMemoryUnitInternalOptions Internals;

    FileSystemPath IDotMemoryUnitOptions.Executable => Executable;
    string IDotMemoryUnitOptions.Arguments => Arguments;
    FileSystemPath IDotMemoryUnitOptions.WorkingDir => WorkingDir;
    FileSystemPath IDotMemoryUnitOptions.WorkspaceDir => WorkspaceDir;
    FileSystemPath IDotMemoryUnitOptions.OutputFile => OutputFile;
    bool IDotMemoryUnitOptions.IsExitCodePropagated => IsExitCodePropagated;
    bool IDotMemoryUnitOptions.DoNotInheritConsole => DoNotInheritConsole;
    bool IDotMemoryUnitOptions.IsInstrumentationDisabled => IsInstrumentationDisabled;
    bool IDotMemoryUnitOptions.NoCheckForUpdates => NoCheckForUpdates;
    bool IDotMemoryUnitOptions.IsAutoCleanupDisabled => IsAutoCleanupDisabled;
    IProfilerCoreOptions IDotMemoryUnitOptions.CoreOptions => CoreOptions;
    IDotMemoryUnitInternalOptions IDotMemoryUnitOptions.Internals => Internals;

    /// <summary>The folder of this run's snapshots: named after the instance, in the temporary folder given or the
    /// system's.</summary>
    public FileSystemPath SnapshotsTempDir => (TempDir ?? FileSystemDefinition.GetTempPath()) / ("dotMemoryUnit." + Internals.InstanceName);
  }
}
