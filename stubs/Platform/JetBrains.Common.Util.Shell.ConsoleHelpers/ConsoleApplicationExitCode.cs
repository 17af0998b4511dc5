// Stand-in for the platform's exit code holder of a console program: components set it, the program returns it.
namespace JetBrains.Common.Util.Shell.ConsoleHelpers
{
  public class ConsoleApplicationExitCode
  {
    public int ExitCode { get; set; }
  }
}
