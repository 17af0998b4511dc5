// Stand-in for the IDE integration's wrapper of the debugger of Visual Studio's automation model: its breakpoints (null
// until Visual Studio has made them), and the stack frame it stands in.
namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteDebugger
  {
    IEnvDteBreakpoints Breakpoints { get; }

    /// <summary>Null while the debugger stands in no frame.</summary>
    IEnvDteStackFrame2 CurrentStackFrame { get; }
  }
}
