// Stand-in for the coverage tool's description of a service that a workspace's host offers; the workspaces only hand
// them on.
namespace JetBrains.dotCover.Workspace.Contract
{
  public interface IServiceDescriptor
  {
  }
}
