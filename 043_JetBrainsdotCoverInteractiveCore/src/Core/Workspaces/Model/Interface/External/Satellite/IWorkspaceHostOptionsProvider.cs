namespace JetBrains.dotCover.Core.Workspaces.Model.Interface.External.Satellite
{
  /// <summary>
  /// Options of the workspace host process.
  /// </summary>
  public interface IWorkspaceHostOptionsProvider
  {
    bool DebugModeEnabled { get; }
  }
}
