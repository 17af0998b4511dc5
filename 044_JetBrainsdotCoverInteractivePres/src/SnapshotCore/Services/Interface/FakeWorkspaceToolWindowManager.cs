/*
 * Shell-wide IWorkspaceToolWindowManager that exposes no active workspace, reporting
 * ActiveWorkspaceId through a null property binding; it shows no tool window.
 */
using System;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface
{
  [ShellComponent]
  public class FakeWorkspaceToolWindowManager : IWorkspaceToolWindowManager
  {
    public void ShowWorkspaceToolWindow(WorkspaceId workspaceId, Func<Lifetime, IWorkspacePresentation> createContent)
    {
      throw new NotImplementedException();
    }

    public IProperty<WorkspaceId> ActiveWorkspaceId => PropertyBinding.Null<WorkspaceId>();
  }
}
