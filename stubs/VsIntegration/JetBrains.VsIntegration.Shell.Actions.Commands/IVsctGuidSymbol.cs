// Stand-in for the IDE integration's class that stands for a command set of Visual Studio's command table.
namespace JetBrains.VsIntegration.Shell.Actions.Commands
{
  public interface IVsctGuidSymbol
  {
  }
}
