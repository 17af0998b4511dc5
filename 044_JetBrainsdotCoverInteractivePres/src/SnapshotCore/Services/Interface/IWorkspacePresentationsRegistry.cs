/*
 * Maps workspace ids to presentations; each registration is scoped by a lifetime, and lookup uses
 * a Try form.
 */
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface
{
  public interface IWorkspacePresentationsRegistry
  {
    void RegisterWorkspacePresentation(Lifetime lifetime, WorkspaceId workspaceId, IWorkspacePresentation workspacePresentation);
    IWorkspacePresentation TryGetWorkspacePresentation(WorkspaceId workspaceId);
  }
}
