/*
 * Holds the target's executable, working directory, arguments and exit-code switch, and writes the
 * first three into a coverage configuration as the target to start.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover.Argument
{
  /// <summary>
  /// A program that the cover command starts itself: its executable, working directory and
  /// arguments.
  /// </summary>
  public class StandaloneParameter
  {
    private readonly IParameter<FileSystemPath> myTargetExecutable;
    private readonly IParameter<FileSystemPath> myWorkingDirectory;
    private readonly IParameter<string> myTargetArguments;
    private readonly IParameter<bool> myReturnTargetExitCode;

    public StandaloneParameter(CommandExecutionContext context, IParametersBag bag, IParameter<FileSystemPath> targetExecutable,
      IParameter<FileSystemPath> workingDirectory, IParameter<string> targetArguments, IParameter<bool> returnTargetExitCode)
    {
      myTargetExecutable = targetExecutable;
      myWorkingDirectory = workingDirectory;
      myTargetArguments = targetArguments;
      myReturnTargetExitCode = returnTargetExitCode;
    }

    /// <summary>
    /// Read by the cover command after the run to choose between the target's exit code and 0 as
    /// the runner's result.
    /// </summary>
    public bool ReturnTargetExitCode => myReturnTargetExitCode.Value;

    public void Apply(ICoverageConfiguration configuration)
    {
      // Executable and working directory go in as full paths, so both must have values: their
      // paths are read without a check.
      configuration.SetStandaloneTarget(myTargetExecutable.Value.FullPath, myTargetArguments.Value, myWorkingDirectory.Value.FullPath);
    }
  }
}
