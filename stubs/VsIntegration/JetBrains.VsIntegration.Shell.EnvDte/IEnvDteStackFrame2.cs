// Stand-in for the IDE integration's wrapper of a stack frame of Visual Studio's automation model: its module, file,
// function and line (from 1).
namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteStackFrame2
  {
    string Module { get; }
    string FileName { get; }
    string FunctionName { get; }
    uint LineNumber { get; }
  }
}
