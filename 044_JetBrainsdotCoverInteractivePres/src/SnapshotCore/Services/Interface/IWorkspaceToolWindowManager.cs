/*
 * Shows a tool window for a workspace id and builds its content from a lifetime through the given
 * factory. It also tracks the active workspace id as an observable property.
 */
using System;
using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface
{
  public interface IWorkspaceToolWindowManager
  {
    void ShowWorkspaceToolWindow(WorkspaceId workspaceId, Func<Lifetime, IWorkspacePresentation> createContent);
    IProperty<WorkspaceId> ActiveWorkspaceId { get; }
  }
}
