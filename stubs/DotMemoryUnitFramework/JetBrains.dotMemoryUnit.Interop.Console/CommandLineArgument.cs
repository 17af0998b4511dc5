// Stand-in for the memory unit-testing framework's keys of the server's older command-line style, which the client
// writes and the server reads.
namespace JetBrains.dotMemoryUnit.Interop.Console
{
  public static class CommandLineArgument
  {
    public const string TargetExecutable = "TargetExecutable";
    public const string TargetArguments = "TargetArguments";
    public const string TargetWorkingDir = "TargetWorkingDir";
    public const string TempDir = "TempDir";
    public const string InheritConsole = "InheritConsole";
    public const string ReturnTargetExitCode = "ReturnTargetExitCode";
    public const string NoInstrumentation = "NoInstrumentation";
    public const string OverrideWorkspaceDir = "OverrideWorkspaceDir";
    public const string OutputFilePath = "OutputFilePath";
    public const string Name = "name";
    public const string NoUpdates = "nu";
    public const string UsageMode = "dmuMode";
    public const string CoreLogMask = "CoreLogMask";
    public const string CoreDebug = "CoreDebug";
    public const string Help = "Help";
    public const string HelpShort = "?";
    public const string PrintXmlConfig = "PrintXmlConfig";
    public const string Debug = "debug";
    public const string TargetArgumentsSeparator = "--";
  }
}
