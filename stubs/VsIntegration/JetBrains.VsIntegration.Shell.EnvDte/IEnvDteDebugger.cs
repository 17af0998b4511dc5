// Stand-in for the IDE integration's wrapper of the debugger of Visual Studio's automation model: its breakpoints (null
// until Visual Studio has made them).
namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteDebugger
  {
    IEnvDteBreakpoints Breakpoints { get; }
  }
}
