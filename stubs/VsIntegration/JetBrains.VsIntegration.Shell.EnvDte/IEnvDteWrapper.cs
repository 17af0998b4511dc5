// Stand-in for the IDE integration's wrapper of Visual Studio's automation model (EnvDTE): its debugger, and its running
// of commands.
namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteWrapper
  {
    IEnvDteDebugger Debugger { get; }

    /// <summary>Runs Visual Studio's command of the name with its arguments.</summary>
    void ExecuteCommand(string commandName, string commandArgs);
  }
}
