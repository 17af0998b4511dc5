/*
 * Builds the dotCover cover command that runs the dotnet executable under coverage. The target
 * executable, working directory and target arguments are fixed values; the other options come from
 * the parameters bag. The constructor stores the dotnet helper, the assembly resolver and the
 * execution context, and Create uses them. An output path given by the user is kept. Without one,
 * CreateOutput picks a TeamCity temp snapshot, or dotCover.Output in the current directory.
 */
using JetBrains.dotCover.ConsoleRunner.Backend;
using JetBrains.dotCover.ConsoleRunner.Backend.Commands;
using JetBrains.dotCover.ConsoleRunner.Backend.Commands.Cover;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Bag;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover.Argument;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Cover.ControlKind;
using JetBrains.dotCover.ConsoleRunner.Backend.Parameters.Standard;
using JetBrains.Util;

namespace JetBrains.dotCover.DotnetDotCover.CommandHandlers.Test
{
  internal class DotnetDotCoverCoverCommandFactory
  {
    private readonly DotnetExeHelper myDotnetExeHelper;
    private readonly DotnetDotCoverAssemblyResolver myAssemblyResolver;
    private readonly CommandExecutionContext myContext;

    public DotnetDotCoverCoverCommandFactory(DotnetExeHelper dotnetExeHelper,
      DotnetDotCoverAssemblyResolver assemblyResolver, CommandExecutionContext context)
    {
      myDotnetExeHelper = dotnetExeHelper;
      myAssemblyResolver = assemblyResolver;
      myContext = context;
    }

    /// <summary>
    /// Unless the bag sets this option explicitly, a constant true replaces it, so by default the
    /// option is on whatever the parameter's own default would be.
    /// </summary>
    private static IParameter<bool> GetReturnTargetExitCode(IParametersBag bag)
    {
      var returnTarget = new ReturnTargetExitCodeParameter(bag);
      if (!returnTarget.IsExplicitlySet)
        return new ConstantParameter<bool>(true, "ReturnTargetExitCode");
      return returnTarget;
    }

    public IConsoleCommand Create(IParametersBag bag, DotnetDotCoverArgumentsParser parser,
      IControlKindParameter controlKind = null, CoreParameter coreParameter = null)
    {
      // These three values never come from the bag: the target is always the helper's dotnet path,
      // run from the current directory with the parser's target arguments.
      var dotnetExecutablePath = new ConstantParameter<FileSystemPath>(myDotnetExeHelper.ExecutablePath,
        "TargetExecutable");
      var workingDirectory = new ConstantParameter<FileSystemPath>(FileSystemUtil.GetCurrentDirectory(),
        "WorkingDirectory");
      var targetArguments = new ConstantParameter<string>(parser.TargetArguments,
        "TargetArguments");
      var returnTargetExitCode = GetReturnTargetExitCode(bag);

      var standaloneParameter = new StandaloneParameter(myContext, bag, dotnetExecutablePath, workingDirectory,
        targetArguments, returnTargetExitCode);

      // Reporting
      var reportParameter = new ReportParameter(myContext, bag, false);
      var tempDirParameter = new TempDirParameter(bag, myContext.PathConverter);
      IParameter<FileSystemPath> outputParameter = new OutputParameter(bag, myContext.PathConverter);

      // Only generate an output file if one wasn't specified. Note that if one was specified, we always want to
      // preserve the output file, under the assumption that we're expected to generate a report
      if (!outputParameter.HasValue)
      {
        // Only reached when no output was given, so a user-supplied path is never replaced.
        var output = CreateOutput(reportParameter, tempDirParameter);
        outputParameter = new ConstantParameter<FileSystemPath>(output, "Output");
      }

      // controlKind and coreParameter are passed through as given and may be null when the caller
      // omits them.
      var coverCommand = new CoverCommand(myContext, bag, standaloneParameter, reportParameter, coreParameter, null,
        controlKind, null, outputParameter);

      return coverCommand;
    }

    /// <summary>
    /// Under TeamCity, when no report is requested, the snapshot goes to a temp file. An action is
    /// added to the console runner lifetime that writes two service messages. The first is dotnet
    /// coverage home, which is the resolved dotCover path. The second is an importData message
    /// pointing at the temp file. Otherwise the file is placed in the current directory.
    /// </summary>
    private FileSystemPath CreateOutput(ReportParameter reportParameter, TempDirParameter tempDirParameter)
    {
      // We want to save the snapshot to a temp file to avoid potential conflicts with files open in Visual Studio
      if (myContext.IsRunningUnderTeamCity && !reportParameter.WantToBuildReport)
      {
        var temporaryFilename = tempDirParameter.CreateTempFile("dcvr");
        myContext.MessageWriter.WriteDirectMessage(
          string.Format("TeamCity detected. Snapshot will be saved to: {0}", temporaryFilename));

        myContext.ConsoleRunnerLifetime.AddAction(() =>
        {
          // Both values sit inside single-quoted service-message attributes, so they are escaped
          // with the writer's TeamCity escaping first.
          var home = myContext.MessageWriter.EscapeTeamCityMessage(myAssemblyResolver.ResolvePath("dotCover"));
          var output = myContext.MessageWriter.EscapeTeamCityMessage(temporaryFilename.FullPath);
          myContext.MessageWriter.WriteDirectMessage($"##teamcity[dotNetCoverage dotcover_home='{home}']");
          myContext.MessageWriter.WriteDirectMessage(
            $"##teamcity[importData type='dotNetCoverage' tool='dotcover' path='{output}']");
        });

        return temporaryFilename;
      }

      // With DefaultExtension "html" the result is <current dir>/dotCover.Output.html; with a null
      // or empty extension it is <current dir>/dotCover.Output.
      var fileName = "dotCover.Output";
      if (!string.IsNullOrEmpty(reportParameter.DefaultExtension))
        fileName = fileName + "." + reportParameter.DefaultExtension;

      return FileSystemUtil.GetCurrentDirectory() / fileName;
    }
  }
}
