// Stand-in for the IDE integration's class that stands for a command or menu of Visual Studio's command table, in the
// command set TGuidSymbol.
namespace JetBrains.VsIntegration.Shell.Actions.Commands
{
  public interface IVsctParentGuidSymbol<TGuidSymbol> where TGuidSymbol : IVsctGuidSymbol
  {
  }
}
