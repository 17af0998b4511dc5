// Stand-in for the command-line mapper's writer of options back into a command line, in the Unix style.
namespace JetBrains.Util.CommandLineMapper
{
  public sealed class ArgumentsBuilder<T>
  {
    /// <summary>The program's name with ".exe".</summary>
    public string AppNameDotExe => HelpWriter.AppName(typeof(T)) + ".exe";

    public string BuildArguments(T options) => HelpWriter.CommandLineOf(options);
  }
}
