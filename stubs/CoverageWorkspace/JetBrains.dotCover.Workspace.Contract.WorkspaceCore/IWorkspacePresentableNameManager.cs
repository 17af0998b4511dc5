// Stand-in for the coverage workspace's name of a workspace as it is shown (and suggested as a file name).
namespace JetBrains.dotCover.Workspace.Contract.WorkspaceCore
{
  public interface IWorkspacePresentableNameManager
  {
    string GetPresentableName();
  }
}
