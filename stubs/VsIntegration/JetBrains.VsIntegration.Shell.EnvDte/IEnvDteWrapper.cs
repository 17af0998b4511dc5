// Stand-in for the IDE integration's wrapper of Visual Studio's automation model (EnvDTE): its debugger.
namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteWrapper
  {
    IEnvDteDebugger Debugger { get; }
  }
}
