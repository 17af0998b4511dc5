/*
 * Builds a coverage configuration from its parameters, runs the target under coverage until it
 * exits, and leaves the runner's exit code in the shared context. The target is applied first,
 * then core settings, filters and control kind, then the output path and report type.
 */
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover.Argument;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover.ControlKind;
using JetBrains.dotCover.Core.ProfilerLauncher;
using JetBrains.Util;

namespace JetBrains.dotCover.ConsoleRunner.Backend.Commands.Cover
{
  /// <summary>
  /// Runs the standalone target under the coverage core and writes its snapshot, or the report
  /// asked for, to the output. The filter parameters, core, control kind and report may be null.
  /// </summary>
  public class CoverCommand : IConsoleCommand
  {
    private readonly CommandExecutionContext myContext;
    private readonly StandaloneParameter myStandalone;
    private readonly ReportParameter myReport;
    private readonly CoreParameter myCore;
    private readonly IParameter<string> myFilters;
    private readonly IControlKindParameter myControlKind;
    private readonly IParameter<string> myAttributeFilters;
    private readonly IParameter<FileSystemPath> myOutput;

    public CoverCommand(CommandExecutionContext context, IParametersBag bag, StandaloneParameter standalone, ReportParameter report,
      CoreParameter core, IParameter<string> filters, IControlKindParameter controlKind, IParameter<string> attributeFilters,
      IParameter<FileSystemPath> output)
    {
      myContext = context;
      myStandalone = standalone;
      myReport = report;
      myCore = core;
      myFilters = filters;
      myControlKind = controlKind;
      myAttributeFilters = attributeFilters;
      myOutput = output;
    }

    public void Execute()
    {
      var configuration = new CoverageConfiguration();
      myStandalone.Apply(configuration);
      myCore?.Apply(configuration);
      // Filters and attribute filters go in as core options under their own parameter names; a
      // null or valueless one is left out.
      foreach (var filters in new[] {myFilters, myAttributeFilters})
        if (filters != null && filters.HasValue)
          configuration.SetCoreOption(filters.Name, filters.Value);
      myControlKind?.Apply(configuration);
      // The output must hold a value here; its directory is created first so that the output file
      // can be written into it.
      myOutput.Value.Directory.CreateDirectory();
      configuration.SetOutput(myOutput.Value.FullPath, myReport?.ReportType);

      var run = CoverageRun.Start(configuration);
      // Comes after Start because the control kind is handed the running instance.
      myControlKind?.RegisterProfilingInstance(run);
      var exitCode = run.WaitForExit();
      myContext.MessageWriter.WriteDirectMessage("Coverage output: " + myOutput.Value.FullPath);
      // With ReturnTargetExitCode set, a target that exits with 3 leaves 3 here; otherwise the
      // result is 0 whatever the target returned.
      myContext.ExitCode = myStandalone.ReturnTargetExitCode ? exitCode : 0;
    }
  }
}
