using JetBrains.Application;

namespace JetBrains.dotCover.Core.Workspaces.Model.Interface.External.Satellite
{
  /// <summary>
  /// The options of the workspace host where no settings are at hand: debug mode stays off.
  /// </summary>
  [ShellComponent]
  public class FakeWorkspaceHostOptionsProvider : IWorkspaceHostOptionsProvider
  {
    public bool DebugModeEnabled => false;
  }
}
