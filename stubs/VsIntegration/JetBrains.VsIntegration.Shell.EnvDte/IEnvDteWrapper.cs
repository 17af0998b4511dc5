// Stand-in for the IDE integration's wrapper of Visual Studio's automation model (EnvDTE): its debugger, its running
// of commands, its command bars and the command of a command bar's control.
namespace JetBrains.VsIntegration.Shell.EnvDte
{
  public interface IEnvDteWrapper
  {
    IEnvDteDebugger Debugger { get; }

    /// <summary>Runs Visual Studio's command of the name with its arguments.</summary>
    void ExecuteCommand(string commandName, string commandArgs);

    /// <summary>Visual Studio's command bars (the main menu bar among them).</summary>
    object CommandBars { get; }

    /// <summary>The command set's guid and the command's number of a command bar's control.</summary>
    void CommandInfo(object commandBarControl, out string guid, out int id);
  }
}
