// Stand-in for the coverage tool's factory of a workspace's component containers; the workspaces only hand it on.
namespace JetBrains.dotCover.Workspace.ContainersFactory
{
  public interface IWorkspaceContainersFactory
  {
  }
}
