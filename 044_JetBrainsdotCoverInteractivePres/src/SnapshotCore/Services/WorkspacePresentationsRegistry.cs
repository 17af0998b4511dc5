/*
 * Keeps one presentation per workspace id, added for a given lifetime and looked up by id.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services
{
  [ShellComponent]
  internal class WorkspacePresentationsRegistry : IWorkspacePresentationsRegistry
  {
    private readonly IDictionary<WorkspaceId, IWorkspacePresentation> myPresentations;

    public WorkspacePresentationsRegistry() => myPresentations = new Dictionary<WorkspaceId, IWorkspacePresentation>();


    public void RegisterWorkspacePresentation(Lifetime lifetime, WorkspaceId workspaceId, IWorkspacePresentation workspacePresentation)
    {
      // The lifetime-taking Add overload from JetBrains.Util is used instead of the plain
      // dictionary Add.
      myPresentations.Add(lifetime, workspaceId, workspacePresentation);
    }

    [CanBeNull]
    public IWorkspacePresentation TryGetWorkspacePresentation(WorkspaceId workspaceId)
    {
      // Returns null when no presentation is registered for the id, as the CanBeNull contract
      // allows.
      return myPresentations.GetValueSafe(workspaceId);
    }
  }
}
