// Stand-in for the IDE integration's kinds of ids of Visual Studio's command table (VSCT): one in the command set of
// its parent's guid symbol.
namespace JetBrains.VsIntegration.Shell.Actions.Revised.Menu
{
  public enum VsctIDSymbolType
  {
    Guid
  }
}
